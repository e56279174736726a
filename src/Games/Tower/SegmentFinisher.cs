/*
 * Exposes the finishing sprite of a segment. Each assignment also plays a short bounce-in from a
 * random side.
 */
using DG.Tweening;
using UnityEngine;

namespace H.Games.Tower
{
    public class SegmentFinisher : MonoBehaviour
    {
        private SpriteRenderer spriteRenderer;

        private void Awake()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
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
                // From(true) treats the value as an offset, so the sprite starts 2 units left or
                // right of its current spot (50/50) and bounces back over 0.4 s.
                spriteRenderer.transform.DOLocalMoveX(Random.Range(0f, 1f) > 0.5f ? -2f : 2f, 0.4f).From(true).SetEase(Ease.OutBounce);
            }
        }
    }
}
