/*
 * Spawns drifting clouds above the tower as new segments appear and recycles idle ones. The
 * SegmentSpawner event drives spawning. Lerp, called from the weather blend, sets the spawn
 * chance, and a countdown enforces a gap of segments between spawns. Cloud objects are pooled and
 * reused once their CloudView reports ready.
 */
using UnityEngine;
using H.Games.Tower;

namespace H.Games.Tower
{
    public class CloudController : WeatherElementController
    {
        [SerializeField] private CloudView cloudPrefab;
        private System.Collections.Generic.List<CloudView> clouds;
        private SegmentSpawner segmentSpawner;
        private float cloudSpawnProbability;
        [SerializeField] private float cloudMaxProbability;
        /// <summary>
        /// This is the minimum number of segments that must pass after a spawn before another spawn
        /// is possible.
        /// </summary>
        [SerializeField] private int cloudSpawnMargin;
        /// <summary>
        /// The countdown to the next allowed spawn. It is reset to cloudSpawnMargin after each
        /// spawn and goes down by one on every other segment.
        /// </summary>
        [SerializeField] private int cloudSpawnIndicator;



        private void Awake()
        {
            clouds = new System.Collections.Generic.List<CloudView>();
        }

        private void Start()
        {
            // Subscribing in Start lets the spawner singleton be available first. OnDestroy
            // removes the handler again.
            segmentSpawner = SegmentSpawner.GetInstance();
            segmentSpawner.OnSegmentSpawned += OnSegmentSpawned;
        }

        public override void Lerp(WeatherPreset preset1, WeatherPreset preset2, float t)
        {
            // Cloud intensity runs from 0 to 1, so the spawn chance per segment ranges from 0 to
            // cloudMaxProbability.
            cloudSpawnProbability = cloudMaxProbability * Mathf.Lerp(preset1.cloudIntensity, preset2.cloudIntensity, t);
        }

        private void OnSegmentSpawned(int count)
        {
            // With a margin of 3, the three segments after a spawn take the counter from 3 to 0,
            // and the fourth may spawn. A failed roll keeps lowering the counter below zero, and
            // the clouds stay eligible.
            if (cloudSpawnIndicator <= 0 && Random.Range(0f, 1f) <= cloudSpawnProbability)
            {
                SpawnCloud(count);
                cloudSpawnIndicator = cloudSpawnMargin;
            }
            else
            {
                cloudSpawnIndicator--;
            }
        }
        private void SpawnCloud(int count)
        {
            CloudView cloud = null;
            // A cloud reports ready once it has stopped after leaving the view, so it is reused
            // before a new instance is created.
            foreach (CloudView c in clouds)
            {
                if (c.ready)
                {
                    cloud = c;
                    break;
                }
            }
            if (cloud == null)
            {
                cloud = Instantiate(cloudPrefab, transform);
                clouds.Add(cloud);
            }
            int side = Random.Range(0f, 1f) < 0.5f ? 1 : -1;
            float xPosition = Random.Range(0f, GameplaySizeUtils.Width / 2f) * side;
            // The cloud is placed half a gameplay height above the spawn point of the new segment,
            // which is above the visible area.
            float yPosition = segmentSpawner.spawnStartingPosition + count + GameplaySizeUtils.Height / 2f;
            cloud.transform.position = new Vector3(xPosition, yPosition);
            // The velocity sign is opposite to the spawn side, so a cloud on the right drifts left
            // and one on the left drifts right.
            cloud.Initialize(side * -1);
        }

        private void OnDestroy()
        {
            if (segmentSpawner != null)
            {
                segmentSpawner.OnSegmentSpawned -= OnSegmentSpawned;
            }
        }
    }
}
