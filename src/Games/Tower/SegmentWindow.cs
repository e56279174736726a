/*
 * Pops a window decoration into view in two steps after a random delay of up to half a second, so
 * windows on one segment appear staggered. It also exposes the window sprite.
 */
using DG.Tweening;
using UnityEngine;

namespace H.Games.Tower
{
    public class SegmentWindow : MonoBehaviour
    {
        public const float ANIMATION_DURATION = 0.1f;
        public const float RANDOM_DELAY = 0.5f;

        public SpriteRenderer spriteRenderer;
        private Transform mTransform;

        private void Awake()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
            mTransform = transform;
        }

        private void Start()
        {
            // Starts invisible at zero scale, so nothing shows before the delayed tweens begin.
            mTransform.localScale = Vector3.zero;
            float randomDelayed = UnityEngine.Random.Range(0f, RANDOM_DELAY);
            mTransform.DOScale(new Vector3(0.3f, 1, 1), ANIMATION_DURATION).SetEase(Ease.OutBack).SetDelay(randomDelayed);
            // The second tween's delay is the first tween's duration plus the same random delay,
            // so it starts exactly when the first ends. With a delay of 0.2, the window widens to
            // (0.3, 1, 1) from 0.2 to 0.3 s and reaches full scale at 0.4 s.
            mTransform.DOScale(Vector3.one, ANIMATION_DURATION).SetEase(Ease.OutBack).SetDelay(ANIMATION_DURATION + randomDelayed);
        }

        public Sprite sprite
        {
            get
            {
                return spriteRenderer.sprite;
            }
            set
            {
                spriteRenderer.sprite = value;
            }
        }
    }
}
