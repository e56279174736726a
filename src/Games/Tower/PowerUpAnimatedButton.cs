/*
 * Gives a button tactile press feedback through DOTween, but only while it is interactable.
 * Pointer-down squashes it. Pointer-up springs it back to full size and plays a three-step wobble.
 * The public faster flag chooses a shorter wobble.
 */
namespace H.Games.Tower
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    using DG.Tweening;
    using H.Common;

    [RequireComponent(typeof(Button))]
    public class PowerUpAnimatedButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private Button button;
        public bool faster = false;

        private Transform transform;

        void Start()
        {
            this.button = this.GetComponent<Button>();
            this.transform = this.GetComponent<Transform>();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (this.button.interactable)
            {
                // Killing current tweens makes the squash start from wherever any previous bounce
                // or wobble left the button.
                this.transform.DOKill();

                // Squashes to 85% width and 65% height in 0.1s. The two-argument Vector3 also sets
                // Z scale to 0.
                this.transform.DOScale(new Vector3(0.85f, 0.65f), 0.1f).SetEase(Ease.OutFlash);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (this.button.interactable)
            {
                // Only the timings and wobble angles differ between the two branches.
                if (!this.faster)
                {
                    this.transform.DOKill();

                    this.transform.DOScale(new Vector3(1f, 1f), 0.21f).SetEase(Ease.OutBack);
                    // The three rotations are chained by delays of 0 s, 0.07 s and 0.14 s, each
                    // lasting 0.07 s. The wobble goes to 6°, then -9°, then 0°, and ends at 0.21
                    // s, together with the scale-back.
                    this.transform.DOLocalRotate(new Vector3(0f, 0f, 6f), 0.07f).SetEase(Ease.Linear);
                    this.transform.DOLocalRotate(new Vector3(0f, 0f, -9f), 0.07f).SetEase(Ease.Linear).SetDelay(7f / 100f);
                    this.transform.DOLocalRotate(Vector3.zero, 0.07f).SetEase(Ease.Linear).SetDelay(14f / 100f);
                }
                else
                {
                    this.transform.DOKill();

                    this.transform.DOScale(new Vector3(1f, 1f), 0.1f).SetEase(Ease.OutBack);
                    // In the fast variant, 0.03s steps at delays 0, 0.03 and 0.06 finish the
                    // wobble at 0.09s, just before the 0.1s scale-back.
                    this.transform.DOLocalRotate(new Vector3(0f, 0f, 5f), 0.03f).SetEase(Ease.Linear);
                    this.transform.DOLocalRotate(new Vector3(0f, 0f, -8f), 0.03f).SetEase(Ease.Linear).SetDelay(3f / 100f);
                    this.transform.DOLocalRotate(Vector3.zero, 0.03f).SetEase(Ease.Linear).SetDelay(6f / 100f);
                }
            }
        }
    }
}
