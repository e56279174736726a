/*
 * Lets the player drag the view up and down the finished tower while gameplay is lost or paused,
 * and turns dragging off when gameplay starts or resumes. Drags move the parent transform, clamped
 * between the camera's starting height and a ceiling that is computed from the segment count on
 * each enable. On release, the drag's average speed is kept, and Update lets the view coast while
 * friction decays that speed each frame. A pointer press stops the coasting.
 */
using H.Games.Tower;
using UnityEngine;
using UnityEngine.EventSystems;

namespace H.Games.Tower
{
    public class CameraScroller : Singleton<CameraScroller>, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler
    {
        private bool isActive;
        public float defaultSpeed;
        public float friction;

        /// <summary>
        /// True during a drag or after a press; while it is set, Update applies no inertia.
        /// </summary>
        private bool manualyMoving;
        private float speed;

        private float latchedTime;
        private float minimumYPosition;
        private float maximumYPosition;

        private float latchedHeight;
        private float latchedPointerHeight;

        private Transform parentTransform;

        private GameplayController gameplayController;
        private SegmentSpawner segmentSpawner;
        private CameraMover cameraMover;

        private void Awake()
        {
            parentTransform = transform.parent;
        }

        private void Start()
        {
            gameplayController = Singleton<GameplayController>.GetInstance(true);
            gameplayController.GameplayLost += Enable;
            gameplayController.GamePaused += Enable;
            gameplayController.GameplayStarted += Disable;
            gameplayController.GameUnpaused += Disable;
            segmentSpawner = Singleton<SegmentSpawner>.GetInstance(true);
            cameraMover = Singleton<CameraMover>.GetInstance(true);
            minimumYPosition = cameraMover.startingPosition;
            speed = 0;
        }

        private void Enable()
        {
            isActive = true;

            // Uses the same height formula as CameraMover, e.g. starting position 0, size 5,
            // realOffset 3 and 10 segments give a ceiling of 12. When the tower is too short, the
            // ceiling equals the floor and the view cannot move.
            if (segmentSpawner.segments.Count > minimumYPosition - Camera.main.orthographicSize + cameraMover.realOffset)
            {
                maximumYPosition = Camera.main.orthographicSize - cameraMover.realOffset + segmentSpawner.segments.Count;
            }
            else
            {
                maximumYPosition = minimumYPosition;
            }
        }

        private void Disable()
        {
            isActive = false;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (isActive)
            {
                manualyMoving = true;
                latchedHeight = transform.parent.position.y;
                latchedPointerHeight = eventData.position.y;
                latchedTime = Time.realtimeSinceStartup;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (isActive)
            {
                manualyMoving = true;
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (isActive)
            {
                float pointerY = eventData.position.y;
                // The pointer's travel as a fraction of screen height is scaled to gameplay height
                // and inverted. For example, moving up 480 px on a 1920 px screen with height 16
                // lowers the view 4 units from where the drag began.
                float newY = ((latchedPointerHeight - pointerY) / Screen.height) * GameplaySizeUtils.Height + latchedHeight;

                if (newY < minimumYPosition)
                {
                    newY = minimumYPosition;
                }
                else if (newY > maximumYPosition)
                {
                    newY = maximumYPosition;
                }
                parentTransform.position = new Vector3(parentTransform.position.x, newY, parentTransform.position.z);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // Speed is the net distance over the whole drag duration in real time, not the last
            // movement; this handler runs even when inactive.
            float time = Time.realtimeSinceStartup - latchedTime;
            float distance = parentTransform.position.y - latchedHeight;

            speed = distance / time;
            manualyMoving = false;
        }

        private void OnDestroy()
        {
            if (gameplayController != null)
            {
                gameplayController.GameplayLost -= Enable;
                gameplayController.GamePaused -= Enable;
                gameplayController.GameplayStarted -= Disable;
                gameplayController.GameUnpaused -= Disable;
            }
        }

        private void Update()
        {
            if (isActive)
            {
                if (!manualyMoving)
                {
                    float newY = parentTransform.position.y;
                    // defaultSpeed scales the release speed. Multiplying by friction each frame
                    // makes it decay geometrically, e.g. friction 0.9 leaves about 35% after ten
                    // frames.
                    newY += speed * defaultSpeed * Time.deltaTime;
                    if (newY < minimumYPosition)
                    {
                        newY = minimumYPosition;
                    }
                    else if (newY > maximumYPosition)
                    {
                        newY = maximumYPosition;
                    }
                    parentTransform.position = new Vector3(parentTransform.position.x, newY, parentTransform.position.z);

                    speed *= friction;
                }
            }
        }
    }
}
