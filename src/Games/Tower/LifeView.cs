using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace H.Games.Tower
{
    /// <summary>
    /// One life icon; a zero X scale means hidden, and shows and hides are gated on it.
    /// </summary>
    public class LifeView : MonoBehaviour
    {
        Image image;
        RectTransform transform;

        void Start()
        {
            image = GetComponent<Image>();
            transform = GetComponent<RectTransform>();
            // Starts at zero scale so the first AnimateShow passes its check.
            transform.localScale = Vector3.zero;
        }

        public void AnimateShow()
        {
            // Only pops in from fully hidden; shown icons are left alone to avoid restarting the
            // pop.
            if (transform.localScale.x == 0f)
            {
                // Overshoots to double size for 0.13 s, then settles to 1 after that same delay,
                // fading back in after a hide.
                image.DOFade(1f, 0.13f).SetEase(Ease.Linear);
                transform.DOScale(2f, 0.13f).SetEase(Ease.Linear);
                transform.DOScale(1f, 0.25f).SetEase(Ease.OutBack).SetDelay(0.13f);
            }
        }

        public void AnimateHide()
        {
            // The hide grows and fades the icon, then leaves it at zero scale, so AnimateShow can
            // bring it back.
            if (image.color.a != 0f)
            {
                if (transform.localScale.x != 0f)
                {
                    transform.DOScale(6f, .4f).SetEase(Ease.OutSine).OnComplete(() => transform.localScale = Vector3.zero);
                    image.DOFade(0f, 0.4f).SetEase(Ease.OutSine);
                }
            }
        }
    }
}
