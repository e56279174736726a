/*
 * Runs the slow-down power-up by driving Time.timeScale. Execute starts a timed period. While it
 * lasts, Update sets the time scale from how far the moving top segment is from the segment below,
 * so the game slows as the two line up. The period ends when its time runs out or when the run is
 * lost or paused, and Update then eases the scale back toward 1. Listeners get the
 * SlowPowerUpStatus object that holds the active state and remaining time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace H.Games.Tower
{
    public class SlowPowerUpStatus
    {
        public bool isActive;
        public float timeLeft;
        public float maxTime;
    }

    public class SlowDownPowerUp : Singleton<SlowDownPowerUp>
    {
        /// <summary>
        /// Counts Execute calls; nothing here resets it.
        /// </summary>
        public int useCount { get; private set; }
        [SerializeField] private float defaultPowerTime;
        [SerializeField] private float minimumSlow;
        [SerializeField] private float slowAreaModifier;
        [SerializeField] private float powerDisableSpeed;
        float latchedStartTime;
        float timePassed;
        private SlowPowerUpStatus powerStatus;
        SegmentSpawner segmentSpawner;
        public UnityAction<SlowPowerUpStatus> OnPowerUpStarted;
        public UnityAction OnPowerUpEnded;
        GameplayController gameplayController;
        
        void Awake()
        {
            segmentSpawner = Singleton<SegmentSpawner>.GetInstance();
            powerStatus = new SlowPowerUpStatus();
            gameplayController = Singleton<GameplayController>.GetInstance();
            gameplayController.GameplayLost += DisablePower;
            gameplayController.GamePaused += DisablePower;
        }

        public bool IsActive()
        {
            return powerStatus.isActive;
        }

        void Update()
        {
            if (powerStatus.isActive)
            {
                CalculatePower();

                // Real time since startup is used because scaled time slows down with the power
                // itself, which would stretch its duration.
                timePassed = Time.realtimeSinceStartup - latchedStartTime;
                powerStatus.timeLeft = (defaultPowerTime - timePassed);

                if (powerStatus.timeLeft <= 0)
                {
                    DisablePower();
                }
            }
            else if (1 - Time.timeScale > 0.01f)
            {
                // Time.deltaTime is scaled, so the return to normal speed starts slowly from a low
                // scale. Once within 0.01 of 1, the scale snaps to exactly 1.
                Time.timeScale = Mathf.Lerp(Time.timeScale, 1, (Time.deltaTime * powerDisableSpeed));
            }
            else
            {
                Time.timeScale = 1;
            }
        }

        void DisablePower()
        {
            powerStatus.isActive = false;
            if (OnPowerUpEnded != null) { OnPowerUpEnded(); }
        }
        
        void CalculatePower()
        {
            var topSegment = segmentSpawner.segments.Peek(); 
            // Needs at least two segments on the stack.
            var lastPlacedSegment = segmentSpawner.segments.Skip(1).First();

            Transform topTransform = topSegment.transform;
            Transform lastTransform = lastPlacedSegment.transform;
            
            var segmentMargin = Mathf.Abs(topTransform.position.x - lastTransform.position.x);
            // The margin is divided by half the play width times slowAreaModifier. Width 10 and
            // modifier 1 give 5, so a margin of 1 gives 0.2, which is raised to minimumSlow if
            // that is higher. Any margin of 5 or more keeps full speed.
            var timeScale = segmentMargin / ((GameplaySizeUtils.Width / 2) * slowAreaModifier);
            timeScale = Mathf.Clamp(timeScale, minimumSlow, 1.0f);
            Time.timeScale = timeScale;
        }

        public void Execute()
        {
            useCount++;
            powerStatus.isActive = true;
            powerStatus.timeLeft = defaultPowerTime;
            powerStatus.maxTime = powerStatus.timeLeft;
            latchedStartTime = Time.realtimeSinceStartup;

            // Listeners receive the same status object that Update keeps changing, so they can
            // read timeLeft as it counts down.
            if(OnPowerUpStarted != null) { OnPowerUpStarted(powerStatus); }
        }

        void OnDestroy()
        {
            if(gameplayController != null)
            {
                gameplayController.GameplayLost -= DisablePower;
                gameplayController.GamePaused -= DisablePower;
            }
        }
    }
}
