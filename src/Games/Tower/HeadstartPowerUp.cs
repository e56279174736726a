/*
 * Plays the game automatically while the headstart power-up is on. Each frame it compares the x
 * position of the moving top segment with the one below; when they are within StackController's
 * perfect margin, it calls GameplayController.PlayerMove and uses up one automatic play.
 * gameRunning gates this check. It is cleared after each move and set again by SegmentSpawner's
 * spawn event, so one segment is never moved twice. When the counter reaches zero the power-up
 * turns itself off and HeadStartPowerUpOff fires.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace H.Games.Tower
{
    public class HeadstartPowerUp : Singleton<HeadstartPowerUp>
    {
        public UnityAction HeadStartPowerUpOn;
        public UnityAction HeadStartPowerUpOff;

        private bool mOn = false;
        private bool gameRunning = false;
        SegmentSpawner segmentSpawner;
        GameplayController gameplayController;
        Transform topSegmentTransform;
        Transform secondSegmentTransform;
        StackController stackController;
        [SerializeField] Transform firstSegmentTransform;
        /// <summary>
        /// Defaults to 20, so after twenty automatic moves the setter turns the power-up off.
        /// </summary>
        [SerializeField] private int mAutomaticPlaysCount = 20;

        private void Start()
        {
            segmentSpawner = Singleton<SegmentSpawner>.GetInstance();
            topSegmentTransform = segmentSpawner.segments.Peek().transform;
            segmentSpawner.OnSegmentSpawned += OnSegmentSpawned;
            gameplayController = Singleton<GameplayController>.GetInstance();
            stackController = Singleton<StackController>.GetInstance();
        }

        public bool on
        {
            get
            {
                return mOn;
            }
            set
            {
                mOn = value;
                if(mOn && HeadStartPowerUpOn != null) { HeadStartPowerUpOn(); }
            }
        }

        public int automaticPlaysCount
        {
            get
            {
                return mAutomaticPlaysCount;
            }
            set
            {
                mAutomaticPlaysCount = value;
                // Both checks use <= 0, so setting any non-positive value turns the power-up off
                // and fires HeadStartPowerUpOff on that set.
                if(mAutomaticPlaysCount <= 0)
                {
                    on = false;
                }

                if (mAutomaticPlaysCount <= 0 && HeadStartPowerUpOff != null)
                {
                    HeadStartPowerUpOff();
                }
            }
        }

        void OnSegmentSpawned(int count)
        {
            // Small spawn counts are ignored because the check in Update needs a segment below the
            // top one.
            if (count <= 2) { return; }

            gameRunning = true;
            secondSegmentTransform = segmentSpawner.segments.Skip(1).First().transform;
            topSegmentTransform = segmentSpawner.segments.Peek().transform;
        }

        void Update()
        {
            if(on && gameRunning)
            {
                var segmentMargin = Mathf.Abs(topSegmentTransform.position.x - secondSegmentTransform.position.x);

                if (segmentMargin <= stackController.minumumPerfectMargin)
                {
                    // PlayerMove spawns the next segment after a delay; the check waits for it in
                    // OnSegmentSpawned instead of moving the same segment again.
                    gameRunning = false;
                    gameplayController.PlayerMove();
                    automaticPlaysCount--;
                }
            }
        }

        void OnDestroy()
        {
            if(segmentSpawner != null)
            {
                segmentSpawner.OnSegmentSpawned -= OnSegmentSpawned;
            }
        }
    }
}
