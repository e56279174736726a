/*
 * Places a pair of flags on the newest tower segment, using the segment stack shared with
 * SegmentSpawner. The flags sit at the edges of whichever of the top two segments is wider and
 * mirror each other. They are parented to the top segment so they move with it, and a sound plays
 * after placement.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace H.Games.Tower
{
    public class FlagSpawner : Singleton<FlagSpawner>
    {
        [SerializeField]
        private Transform perfectFlagPrefab;
        [SerializeField]
        private Transform normalFlagPrefab;
        [SerializeField]
        private Transform comboFlagPrefab;

        /// <summary>
        /// Same Stack instance as SegmentSpawner's, so it always reflects the current tower; the
        /// top of the stack is the newest segment.
        /// </summary>
        private Stack<SegmentMover> segments;

        private AudioController soundController;

        public float flagAngle;

        private void Start()
        {
            segments = Singleton<SegmentSpawner>.GetInstance(true).segments;
            soundController = Singleton<AudioController>.GetInstance(true);
        }

        /// <summary>
        /// Craete flags at top platfrom
        /// </summary>
        public void CreateFlags(bool perfect, bool combo)
        {
            Transform top = segments.Peek().transform;
            // Requires at least two segments; otherwise Peek or First throws
            // InvalidOperationException.
            Transform previous = segments.Skip(1).First().transform;
            SegmentMover topMover = segments.Peek();

            float topHeight = segments.Peek().transform.position.y;
            float width = 0;
            float centerX = 0;

            // get big one of platforms
            if (top.localScale.x > previous.localScale.x)
            {
                // Both branches multiply by the top segment's size. For example, top scale 2,
                // previous scale 3 at x 0.5 and size 1.5 give width 4.5 and flags at x 2.75 and
                // -1.75.
                width = top.localScale.x * topMover.size;
                centerX = top.position.x;
            }
            else
            {
                width = previous.localScale.x * topMover.size;
                centerX = previous.position.x;
            }

            Transform sharedPrefab;
            // Combo takes precedence over perfect, and perfect over normal.
            if (combo)
            {
                sharedPrefab = comboFlagPrefab;
            }
            else if (perfect)
            {
                sharedPrefab = perfectFlagPrefab;
            }
            else
            {
                sharedPrefab = normalFlagPrefab;
            }

            Transform newRightFlag = Transform.Instantiate(sharedPrefab);
            Transform newLeftFlag = Transform.Instantiate(sharedPrefab);

            // Instantiate keeps the prefab's position, so its y acts as an offset above the top
            // segment.
            newRightFlag.position = new Vector3(width / 2 + centerX, topHeight + newRightFlag.transform.position.y);
            newRightFlag.GetComponentInChildren<SpriteRenderer>().gameObject.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 360-flagAngle);

            newLeftFlag.position = new Vector3(-width / 2 + centerX, topHeight + newLeftFlag.transform.position.y);
            newLeftFlag.GetComponentInChildren<SpriteRenderer>().gameObject.transform.rotation = Quaternion.Euler(0.0f, 0.0f, flagAngle);
            newLeftFlag.GetComponentInChildren<SpriteRenderer>().gameObject.transform.localScale = new Vector3(-1, 1, 1);

            newRightFlag.parent = segments.Peek().transform;
            newLeftFlag.parent = segments.Peek().transform;
            soundController.PlayFlagClip();
        }
    }
}
