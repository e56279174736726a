/*
 * Turns a pointer press on this object into GameplayController.PlayerMove, gated by two flags.
 * isActive follows the game phase through GameplayController's events: it turns on when play
 * starts or unpauses, and off when the run is lost or paused. isEnabled is recomputed by
 * CheckAndSetEnable on Block, on Unblock and on the headstart power-up events. It is true only
 * when the power-up is off, isActive is set and input is not blocked.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace H.Games.Tower
{
    public class PlayerInputController : Singleton<PlayerInputController>, IPointerDownHandler
    {
        /// <summary>
        /// Starts true, so taps work before the first Block as long as isActive is set.
        /// </summary>
        public bool isEnabled = true;
        public bool isActive = false;
        public bool blocked = false;

        GameplayController gameplayController;
        HeadstartPowerUp headStartPowerUp;

        void Awake()
        {
            gameplayController = Singleton<GameplayController>.GetInstance();
            gameplayController.GameplayLost += Disable;
            gameplayController.GamePaused += Disable;
            gameplayController.GameplayStarted += Enable;
            gameplayController.GameUnpaused += Enable;
            headStartPowerUp = Singleton<HeadstartPowerUp>.GetInstance();
            headStartPowerUp.HeadStartPowerUpOn += CheckAndSetEnable;
            headStartPowerUp.HeadStartPowerUpOff += CheckAndSetEnable;
        }

        /// <summary>
        /// Enable and Disable do not call this, so isEnabled keeps the value computed from an
        /// earlier isActive until the next Block, Unblock or headstart event.
        /// </summary>
        void CheckAndSetEnable()
        {
            if(!headStartPowerUp.on && isActive && !blocked)
            {
                isEnabled = true;
            }
            else
            {
                isEnabled = false;
            }
        }

        public void Block()
        {
            blocked = true;
            CheckAndSetEnable();
        }

        public void Unblock()
        {
            blocked = false;
            CheckAndSetEnable();
        }

        void Enable()
        {
            isActive = true;
        }

        void Disable()
        {
            isActive = false;
        }

        void OnDestroy()
        {
            if(gameplayController != null)
            {
                gameplayController.GameplayLost -= Disable;
                gameplayController.GamePaused -= Disable;
                gameplayController.GameplayStarted -= Enable;
                gameplayController.GameUnpaused -= Enable;
            }
            if(headStartPowerUp != null)
            {
                headStartPowerUp.HeadStartPowerUpOn -= CheckAndSetEnable;
                headStartPowerUp.HeadStartPowerUpOff -= CheckAndSetEnable;
            }
        }

        /// <summary>
        /// Both flags must hold; a press while blocked, paused, lost or under headstart does
        /// nothing.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (isActive && isEnabled)
            {
                gameplayController.PlayerMove();
            }
        }
    }
}
