/*
 * Animates a button in and out with DOTween as GameplayController raises its events, and quits the
 * game through HCommon when clicked. Pause and loss grow it from a collapsed scale of (0.2, 0) to
 * full size. Prepare and unpause shrink it back to that collapsed shape. Prepare also moves it to
 * targetPosition once the shrink ends, and loss moves it back to where it stood in Start. Every
 * handler first kills the tweens already running on the transform, so the last event decides the
 * animation.
 */
using DG.Tweening;
using H.Common;
using UnityEngine;

namespace H.Games.Tower
{
    public class BackToHubButton : MonoBehaviour
    {
        /// <summary>
        /// Cached in Start. OnDestroy checks it for null, so it skips unsubscribing if Start never
        /// ran.
        /// </summary>
        GameplayController gameplayController;

        [SerializeField]
        Transform targetPosition;

        /// <summary>
        /// The scene position read in Start. OnGameplayLost returns the button here after
        /// OnGameplayPrepare has moved it to targetPosition.
        /// </summary>
        Vector3 startingPosition;

        void Awake()
        {
            Destroy(gameObject);
        }

        void Start()
        {
            startingPosition = transform.position;

            gameplayController = Singleton<GameplayController>.GetInstance();

            // Each of these four subscriptions is removed in OnDestroy.
            gameplayController.GameplayLost += OnGameplayLost;
            gameplayController.GameplayPrepare += OnGameplayPrepare;
            gameplayController.GamePaused += OnGameplayPaused;
            gameplayController.GameUnpaused += OnGameplayUnpaused;
        }

        void OnGameplayPrepare(bool _continue)
        {
            // Kills any half-finished grow tween so it can't keep scaling the button against the
            // shrink.
            DOTween.Kill(transform);

            transform.DOScaleX(0.2f, AnimationConstants.MENU_SHOW_DURATION * 0.7f).SetEase(Ease.InBack);
            // Y runs from half to the full MENU_SHOW_DURATION, so OnComplete fires when the button
            // is flat. Only then does it jump to targetPosition, and the jump can't be seen.
            transform.DOScaleY(0f, AnimationConstants.MENU_SHOW_DURATION / 2f).SetEase(Ease.InBack).SetDelay(AnimationConstants.MENU_SHOW_DURATION / 2f).OnComplete(() =>
            {
                transform.position = targetPosition.position;
            });
        }

        void OnGameplayLost()
        {
            transform.position = startingPosition;

            DOTween.Kill(transform);

            // Forcing the collapsed scale first makes the grow start from the shape the shrink
            // tweens end in, even if a shrink was interrupted.
            transform.localScale = new Vector3(0.2f, 0f);
            // With GAMEPLAY_PREPARE_DURATION as D, Y grows from 0.5D to 0.75D. X grows from 0.75D
            // to 1.1D. For D = 1 s the button stands up before it widens.
            transform.DOScaleY(1f, AnimationConstants.GAMEPLAY_PREPARE_DURATION / 4f).SetEase(Ease.OutBack).SetDelay(AnimationConstants.GAMEPLAY_PREPARE_DURATION / 2f);
            transform.DOScaleX(1f, AnimationConstants.GAMEPLAY_PREPARE_DURATION * 0.7f / 2f).SetEase(Ease.OutBack).SetDelay(AnimationConstants.GAMEPLAY_PREPARE_DURATION * 3f / 4f);
        }

        void OnGameplayUnpaused()
        {
            // Same shrink as OnGameplayPrepare, but the button stays in place.
            DOTween.Kill(transform);
            transform.DOScaleX(0.2f, AnimationConstants.MENU_SHOW_DURATION * 0.7f).SetEase(Ease.InBack);
            transform.DOScaleY(0f, AnimationConstants.MENU_SHOW_DURATION / 2f).SetEase(Ease.InBack).SetDelay(AnimationConstants.MENU_SHOW_DURATION / 2f);
        }

        void OnGameplayPaused()
        {
            DOTween.Kill(transform);

            // Same grow as OnGameplayLost, but without restoring startingPosition.
            transform.localScale = new Vector3(0.2f, 0f);
            transform.DOScaleY(1f, AnimationConstants.GAMEPLAY_PREPARE_DURATION / 4f).SetEase(Ease.OutBack).SetDelay(AnimationConstants.GAMEPLAY_PREPARE_DURATION / 2f);
            transform.DOScaleX(1f, AnimationConstants.GAMEPLAY_PREPARE_DURATION * 0.7f / 2f).SetEase(Ease.OutBack).SetDelay(AnimationConstants.GAMEPLAY_PREPARE_DURATION * 3f / 4f);
        }

        public void OnDestroy()
        {
            if (gameplayController != null)
            {
                gameplayController.GameplayLost -= OnGameplayLost;
                gameplayController.GameplayPrepare -= OnGameplayPrepare;
                gameplayController.GamePaused -= OnGameplayPaused;
                gameplayController.GameUnpaused -= OnGameplayUnpaused;
            }
        }

        public void OnClick()
        {
            HCommon.Game.QuitGame();
        }
    }
}
