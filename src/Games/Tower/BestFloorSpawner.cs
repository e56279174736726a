/*
 * When a best floor has been saved, spawns a right and a left marker from their prefabs at the
 * play area's side edges, at that floor's height above the segment spawner's starting position;
 * with no saved best floor nothing is created.
 */
using UnityEngine;

namespace H.Games.Tower
{
    public class BestFloorSpawner : Singleton<BestFloorSpawner>
    {
        [SerializeField]
        private Transform bestFloorRightPrefab;
        [SerializeField]
        private Transform bestFloorLeftPrefab;

        private PlayerSaveController playerSaveController;
        private SegmentSpawner segmentSpawner;

        private void Start()
        {
            playerSaveController = Singleton<PlayerSaveController>.GetInstance(true);
            segmentSpawner = Singleton<SegmentSpawner>.GetInstance(true);

            if (playerSaveController.GetBestFloor() == 0)
            {
                return;
            }

            Transform bestFloorRight = Transform.Instantiate(bestFloorRightPrefab);
            Transform bestFloorLeft = Transform.Instantiate(bestFloorLeftPrefab);

            // The -1 offset means best floor 5 with a starting position of 0 puts the markers at y
            // = 4, and best floor 1 puts them at the starting position itself.
            bestFloorRight.position = new Vector3(GameplaySizeUtils.Width / 2, segmentSpawner.spawnStartingPosition + playerSaveController.GetBestFloor() - 1);
            bestFloorLeft.position = new Vector3(-GameplaySizeUtils.Width / 2, segmentSpawner.spawnStartingPosition + playerSaveController.GetBestFloor() - 1);
        }
    }
}
