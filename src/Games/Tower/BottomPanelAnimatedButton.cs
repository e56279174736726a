/*
 * Flips a button around its local Y axis. AnimateShow snaps it to startingYRotation and bounces it
 * back to zero after waitToShow. AnimateHide turns it back to startingYRotation after waitToHide.
 * BottomPanelView calls both through BroadcastMessage.
 */
using DG.Tweening;
using UnityEngine;

namespace H.Games.Tower
{
    public class BottomPanelAnimatedButton : MonoBehaviour
    {
        [SerializeField]
        float startingYRotation;
        [SerializeField]
        float waitToShow;
        [SerializeField]
        float waitToHide;

        public void AnimateShow()
        {
            DOTween.Kill(transform);

            // Snapping first makes every show start from the same angle, even when Kill has cut a
            // hide short partway.
            transform.localRotation = Quaternion.Euler(0f, startingYRotation, 0f);
            transform.DOLocalRotate(Vector3.zero, AnimationConstants.MENU_BUTTON_SHOW_DURATION).SetEase(Ease.OutBounce).SetDelay(waitToShow);
        }

        public void AnimateHide()
        {
            DOTween.Kill(transform);

            transform.DOLocalRotate(new Vector3(0f, startingYRotation, 0f), AnimationConstants.MENU_BUTTON_HIDE_DURATION).SetEase(Ease.InBack).SetDelay(waitToHide);
        }
    }
}
