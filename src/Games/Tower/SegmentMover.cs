/*
 * Moves the active segment back and forth along x while isActive is set, reversing direction
 * whenever either edge of the segment passes a gameplay edge. Pause and UnPause save and restore
 * the speed. While the headstart power-up is on, the segment stops once it reaches the perfect
 * zone around x = 0.
 */
using UnityEngine;

namespace H.Games.Tower
{
    public class SegmentMover : MonoBehaviour
    {
        public float moveSpeed;
        /// <summary>
        /// Speed to restore after a pause; it is only written by Pause.
        /// </summary>
        public float savedMoveSpeed;
        public bool moveDirectionRight;
        public float defaultSize;
        public float size;
        public bool isActive;
        private StackController stackController;
        private HeadstartPowerUp headstartPowerUp;

        private Transform transform;

        private void Awake()
        {
            transform = GetComponent<Transform>();
            stackController = Singleton<StackController>.GetInstance();
            headstartPowerUp = Singleton<HeadstartPowerUp>.GetInstance();
        }

        public void Stop()
        {
            isActive = false;
        }
        
        public void Pause()
        {
            // Skips saving when the speed is already zero, so a second Pause does not overwrite
            // the saved speed with 0.
            if (!Mathf.Approximately(moveSpeed, 0f))
            {
                savedMoveSpeed = moveSpeed;
            }
            moveSpeed = 0f;
        }
        
        public void UnPause()
        {
            moveSpeed = savedMoveSpeed;
        }

        private void Update()
        {
            if (isActive)
            {
                // With the headstart power-up on, movement stops inside the perfect zone, but edge
                // checks still run.
                if (!headstartPowerUp.on || !IsInPerfectPosition())
                {
                    Vector3 segmentPosition = transform.position;
                    segmentPosition.x += Time.deltaTime * moveSpeed * (moveDirectionRight ? 1 : -1);
                    transform.position = segmentPosition;
                }
                CheckCollision();
            }
        }

        public bool IsInPerfectPosition()
        {
            // The zone is measured from world x = 0, not from the segment below.
            return Mathf.Abs(transform.position.x) <= stackController.minumumPerfectMargin;
        }

        public void MoveToPerfect()
        {
            transform.position = new Vector3(0,transform.position.y, transform.position.z);
        }

        private void CheckCollision()
        {
            //Right side of the screen
            if (transform.position.x + transform.localScale.x * size / 2 > GameplaySizeUtils.Width / 2)
            {
                moveDirectionRight = false;
            }
            //Left side of the screen
            if (transform.position.x - transform.localScale.x * size / 2 < -(GameplaySizeUtils.Width/2))
            {
                moveDirectionRight = true;
            }
        }
    }
}
