/*
 * Tilts a Button to -12° on Z when it is pressed and springs it back upright when released. Both
 * only happen while the button is interactable. Each edge kills the transform's running tweens, so
 * a quick release cancels the tilt instead of stacking on it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

namespace H.Games.Tower
{
    [RequireComponent(typeof(Button))]
    public class ButtonClickAnimator : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        Button button;
        Transform transform;

        void Start()
        {
            button = GetComponent<Button>();
            transform = GetComponent<Transform>();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (button.interactable)
            {
                // Cuts off a return tween still running from a previous release.
                DOTween.Kill(transform);
                transform.DOLocalRotate(new Vector3(0f, 0f, -12f), 0.1f).SetEase(Ease.OutFlash);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (button.interactable)
            {
                DOTween.Kill(transform);
                transform.DOLocalRotate(Vector3.zero, 0.2f).SetEase(Ease.OutBack);
            }
        }
    }

}
