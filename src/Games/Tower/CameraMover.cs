/*
 * Moves the camera holder up the tower as segments are added. Awake subscribes to segment spawns
 * and to pause, unpause, loss and continue events. Start tweens the object to the starting height
 * and, when the tween ends, activates it and starts gameplay. Spawn and undo events only compute a
 * height into latchedPositionY. A delayed Move copies that height into the target, and Update
 * eases toward the target each frame while active.
 */
using DG.Tweening;
using H.Common;
using H.Games.Tower;
using UnityEngine;

namespace H.Games.Tower
{
    /// <summary>
    /// Script that checks top mounting platform and move to it. If platform was not moved, back to start position
    /// </summary>
    public class CameraMover : Singleton<CameraMover>
    {
        public float realOffset
        {
            get;
            private set;
        }

        public float offset;
        public float moveDelay;
        public float movementSpeed;
        public float startingPosition;

        private bool isActive;

        float defaultPosition;

        private SegmentSpawner segmentSpawner;

        // self link for speed
        Transform transform;

        // target Y position
        float targetPositionY;

        /// <summary>
        /// Shared by OnSegmentSpawned and UndoPlayerMovement; Move reads whatever value was written
        /// last when its delayed call fires.
        /// </summary>
        private float latchedPositionY;

        private GameplayController gameplayController;

        private void Awake()
        {
            transform = GetComponent<Transform>();
            // Computed once here, e.g. offset 2 and startingPosition 1 give 3; later edits to
            // either field do not change it, and CameraScroller reads this value too.
            realOffset = offset + startingPosition;
            segmentSpawner = Singleton<SegmentSpawner>.GetInstance(true);
            segmentSpawner.OnSegmentSpawned += OnSegmentSpawned;
            targetPositionY = startingPosition;
            defaultPosition = startingPosition;


            gameplayController = Singleton<GameplayController>.GetInstance(true);
            gameplayController.GameUnpaused += Enable;
            gameplayController.GamePaused += Disable;
            gameplayController.GameplayLost += Disable;

            HCommon.Game.OnGameContinue += OnContinue;
        }

        private void Start()
        {
            Prepare();
        }

        private void Prepare()
        {
            transform.DOKill();
            transform.DOMoveY(startingPosition, AnimationConstants.GAMEPLAY_PREPARE_DURATION).SetEase(Ease.OutBack).OnComplete(OnPrepareComplete);
        }

        private void OnContinue()
        {
            Enable();
        }

        private void OnPrepareComplete()
        {
            Enable();
            gameplayController.PlayGame();
        }

        private void Enable()
        {
            isActive = true;
        }

        private void Disable()
        {
            isActive = false;
        }

        private bool isQuitting = false;

        /// <summary>
        /// Is called by SegmentSpawner.
        /// </summary>
        /// <param name="count">Number of spawned segments</param>
        private void OnSegmentSpawned(int count)
        {
            // The camera is due to rise once its current y falls below orthographicSize -
            // realOffset + count. For example, size 5, realOffset 3 and 10 segments give a target
            // of 12. Nothing is scheduled while inactive.
            if (transform.position.y - Camera.main.orthographicSize + realOffset < count && isActive)
            {
                latchedPositionY = Camera.main.orthographicSize - realOffset + count;
                // Invoked by method name, so renaming Move breaks this call without a compile
                // error.
                Invoke("Move", moveDelay);
            }
        }

        /// <summary>
        /// Is called from undo powerup.
        /// </summary>
        public void UndoPlayerMovement()
        {
            // When the camera is more than one unit above its start height, the target is
            // recomputed from the current segment count; otherwise the camera returns to its
            // default height.
            if (transform.position.y > defaultPosition + 1f)
            {
                latchedPositionY = Camera.main.orthographicSize - realOffset + segmentSpawner.segments.Count;
            }
            else
            {
                latchedPositionY = defaultPosition;
            }
            Invoke("Move", moveDelay);
        }

        private void Move()
        {
            targetPositionY = latchedPositionY;
        }

        // update each GameObject's position in the Update
        private void Update()
        {
            if (isActive)
            {
                // Each frame covers deltaTime * movementSpeed of the remaining distance, e.g.
                // speed 5 at 0.02 s per frame closes 10%, so the motion slows as it nears the
                // target.
                float newPositionY = Mathf.Lerp(transform.position.y, targetPositionY, Time.deltaTime * movementSpeed);
                // set that position from current target Y position
                transform.position = new Vector3(transform.position.x, newPositionY, transform.position.z);
            }
        }

        private void OnApplicationQuit()
        {
            isQuitting = true;
        }

        private void OnDestroy()
        {
            if (gameplayController != null)
            {
                gameplayController.GameplayLost -= Disable;
                gameplayController.GameUnpaused -= Enable;
                gameplayController.GamePaused -= Disable;
                gameplayController.GameplayStarted -= Enable;
            }
            // While the application quits, the unsubscribe from HCommon.Game.OnGameContinue is
            // skipped.
            if (!isQuitting)
            {
                HCommon.Game.OnGameContinue -= OnContinue;
            }
        }
    }
}
