/*
 * Slides the bottom menu panel between an on-screen anchor and an off-screen position. Pause and
 * loss call Show, unpause calls Hide and prepare calls Prepare. Each also sends AnimateShow or
 * AnimateHide by BroadcastMessage to every component on this object and its children that has such
 * a method, such as BottomPanelAnimatedButton.
 */
using DG.Tweening;
using UnityEngine;

namespace H.Games.Tower
{
    public class BottomPanelView : MonoBehaviour
    {
        /// <summary>
        /// Shadows the inherited transform property and is assigned in Start.
        /// </summary>
        Transform transform;

        [SerializeField]
        Transform startingPosition;
        [SerializeField]
        Transform outsidePositionTransform;

        /// <summary>
        /// Read once in Start, so moving outsidePositionTransform later has no effect.
        /// startingPosition, by contrast, is read on every Show.
        /// </summary>
        Vector3 outsidePosition;
        Vector3 latchedPosition;

        GameplayController gameplayController;

        void Start()
        {
            transform = GetComponent<Transform>();
            outsidePosition = outsidePositionTransform.position;
            gameplayController = Singleton<GameplayController>.GetInstance();
            gameplayController.GamePaused += Show;
            gameplayController.GameUnpaused += Hide;
            gameplayController.GameplayLost += Show;
            gameplayController.GameplayPrepare += Prepare;
        }

        void Show()
        {
            DOTween.Kill(transform);
            // Snapping off-screen before the slide means the panel always enters from the same
            // place, wherever an interrupted tween left it.
            transform.position = outsidePosition;

            transform.DOMove(startingPosition.position, AnimationConstants.MENU_SHOW_DURATION).SetEase(Ease.OutBack);

            BroadcastMessage("AnimateShow");
        }

        void Prepare(bool _continue)
        {
            BroadcastMessage("AnimateHide");

            DOTween.Kill(transform);
            // Prepare leaves in half of MENU_HIDE_DURATION with a linear ease, faster than Hide's
            // InBack slide.
            transform.DOMove(outsidePosition, AnimationConstants.MENU_HIDE_DURATION / 2f).SetEase(Ease.Linear);
        }

        void Hide()
        {
            BroadcastMessage("AnimateHide");

            DOTween.Kill(transform);
            transform.DOMove(outsidePosition, AnimationConstants.MENU_HIDE_DURATION).SetEase(Ease.InBack);
        }

        void OnDestroy()
        {
            if (gameplayController != null)
            {
                gameplayController.GamePaused -= Show;
                gameplayController.GameUnpaused -= Hide;
                gameplayController.GameplayLost -= Show;
                gameplayController.GameplayPrepare -= Prepare;
            }
        }
    }
}
