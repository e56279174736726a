/*
 * Holds the stack of placed segments, with the newest on top, which the other tower classes read;
 * the scene's firstSegment is pushed as its bottom entry in Awake. SpawnSegment creates the next
 * moving segment from DifficultyParameters. It stacks the segment one unit higher per segment
 * already placed, copies its width from the top segment, or uses width 1 when continuing, and
 * reports the new count. Undo removes the segment just below the top and animates the top segment
 * down into its place.
 */
using System.Collections.Generic;
using H.Games.Tower;
using UnityEngine;
using UnityEngine.Events;

namespace H.Games.Tower
{
    public class SegmentSpawner : Singleton<SegmentSpawner>
    {
        public UnityAction<int> OnSegmentSpawned;
        [SerializeField]
        private SegmentMover segmentPrefab;
        [SerializeField]
        private Transform segmentContainer;
        [SerializeField]
        private SegmentMover firstSegment;
        private HeadstartPowerUp headStartPowerUp;

        private SegmentAnimatorController segmentAnimatorController;

        public float spawnStartingPosition;

        public Stack<SegmentMover> segments { get; private set; }

        // Awake is called when the script instance is being loaded.
        void Awake()
        {
            segments = new Stack<SegmentMover>();
            segments.Push(firstSegment);
        }

        private void Start()
        {
            segmentAnimatorController = Singleton<SegmentAnimatorController>.GetInstance();
            headStartPowerUp = Singleton<HeadstartPowerUp>.GetInstance();
        }

        public void SpawnSegment(DifficultyParameters parameters, bool _continue = false)
        {
            SegmentMover newSegment = Instantiate(segmentPrefab);
            Transform newSegmentTransform = newSegment.transform;

            // The new segment inherits the current top width unless the game is being continued.
            float newSizeX = segments.Peek().transform.localScale.x;
            if (_continue)
            {
                newSizeX = 1;
            }

            float newPositionX = 0;
            // Headstart: starts close to the top segment. Example: size 4 and width 0.5 give (0.5
            // - 0.1) = 0.4 units toward the spawn side.
            if (headStartPowerUp.on)
            {
                newPositionX = segments.Peek().transform.position.x
                + ((newSegment.size * newSizeX / 4) - 0.1f)
                * (parameters.rightPositionSpawn ? 1 : -1);
            }
            else if (_continue)
            {
                newPositionX = segments.Peek().transform.position.x;
            }
            else
            {
                // Normal: starts near the play area's edge. Example: width 10, size 4 and scale 1
                // give 5 - 2 - 0.1 = 2.9, or -2.9 on the left.
                newPositionX = (GameplaySizeUtils.Width / 2f - (newSegment.size * newSizeX / 2f) - 0.1f)
                    * (parameters.rightPositionSpawn ? 1 : -1);
            }

            // The height is spawnStartingPosition plus the count before the push, so each floor is
            // one unit higher.
            newSegmentTransform.position = new Vector3(newPositionX,
                spawnStartingPosition + segments.Count, newSegmentTransform.position.z);

            newSegmentTransform.localScale = new Vector3(newSizeX, newSegmentTransform.localScale.y,
                newSegmentTransform.localScale.z);

            newSegment.moveSpeed = parameters.speed;
            // A segment spawned on the right moves left, and the reverse.
            newSegment.moveDirectionRight = !parameters.rightPositionSpawn;

            newSegmentTransform.parent = segmentContainer;
            segments.Push(newSegment);
            if (OnSegmentSpawned != null)
            {
                OnSegmentSpawned.Invoke(segments.Count);
            }
        }

        public void Undo()
        {
            // Needs at least three entries: it pops the top and the segment below it, peeks the
            // third, then pushes the top back, so the count drops by one.
            SegmentMover upper = segments.Pop();
            SegmentAnimator lower = segments.Pop().GetComponent<SegmentAnimator>();
            Transform down = segments.Peek().transform;

            segmentAnimatorController.AnimateUndo(lower, upper.GetComponent<SegmentAnimator>(), down);
            segments.Push(upper);
        }
    }
}
