/*
 * Exposes a segment's roof sprite. In Start it grows the sprite horizontally from zero width to
 * its set width with a bounce.
 */
using DG.Tweening;
using UnityEngine;

namespace H.Games.Tower
{
    public class SegmentRoof : MonoBehaviour
    {
        private SpriteRenderer spriteRenderer;

        private void Awake()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        private void Start()
        {
            // From() makes 0 the starting x scale and the current x scale the end value, over 0.4
            // s.
            spriteRenderer.transform.DOScaleX(0, 0.4f).From().SetEase(Ease.OutBounce);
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
