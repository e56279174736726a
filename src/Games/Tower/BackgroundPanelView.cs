/*
 * Fades a backing Image between transparent and the alpha it was authored with, following the
 * gameplay state. A press on the panel is forwarded to UserInterfaceController.PauseUnpause. Pause
 * and loss fade the panel in. Prepare and unpause fade it out and turn its raycast target off.
 * Only pause turns the raycast target on.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace H.Games.Tower
{
    public class BackgroundPanelView : MonoBehaviour, IPointerDownHandler
    {
        [SerializeField]
        UserInterfaceController interfaceController;

        /// <summary>
        /// Read in Awake, before any fade has run, so every fade-in returns to the alpha set in the
        /// scene.
        /// </summary>
        float onAlpha;

        GameplayController gameplayController;
        Image image;

        void Awake()
        {
            image = GetComponent<Image>();
            onAlpha = image.color.a;
        }

        void Start()
        {
            interfaceController = Singleton<UserInterfaceController>.GetInstance();
            gameplayController = Singleton<GameplayController>.GetInstance();

            gameplayController.GameplayPrepare += Hide;
            gameplayController.GamePaused += OnGameplayPaused;
            gameplayController.GameplayLost += OnGameplayLost;
            gameplayController.GameUnpaused += GameUnpaused;
        }

        /// <summary>
        /// Hide's optional bool lets it subscribe to GameplayPrepare directly. The parameterless
        /// GameUnpaused event can't take it as a method group, so this wrapper passes the call on.
        /// </summary>
        void GameUnpaused()
        {
            Hide();
        }

        void Hide(bool _continue = false)
        {
            DOTween.Kill(image);
            image.DOFade(0f, AnimationConstants.MENU_HIDE_DURATION);
            // With raycastTarget off, presses fall through to the UI beneath and OnPointerDown
            // stops firing.
            image.raycastTarget = false;
        }

        void OnGameplayPaused()
        {
            image.raycastTarget = true;

            DOTween.Kill(image);
            image.DOFade(onAlpha, AnimationConstants.MENU_SHOW_DURATION);
        }

        void OnGameplayLost()
        {
            DOTween.Kill(image);
            // Fades in like a pause but leaves raycastTarget unchanged.
            image.DOFade(onAlpha, AnimationConstants.MENU_SHOW_DURATION);
        }

        /// <summary>
        /// Reached only while raycastTarget is on.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            interfaceController.PauseUnpause();
        }

        void OnDestroy()
        {
            gameplayController.GameplayPrepare -= Hide;
            gameplayController.GamePaused -= OnGameplayPaused;
            gameplayController.GameplayLost -= OnGameplayLost;
            gameplayController.GameUnpaused -= GameUnpaused;
        }
    }

}
