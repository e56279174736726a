/*
 * Exposes a segment's flag sprite. In Start it plays a single bounce from zero rotation into the
 * rotation the object already has.
 */
using DG.Tweening;
using UnityEngine;

namespace H.Games.Tower
{
    public class SegmentFlag : MonoBehaviour
    {
        private SpriteRenderer spriteRenderer;

        private void Awake()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        private void Start()
        {
            // From() swaps the endpoints, so the sprite starts at zero rotation and ends at its
            // placed rotation. An unrotated flag therefore shows no motion.
            spriteRenderer.transform.DORotate(Vector3.zero, 0.4f).From().SetEase(Ease.OutBounce);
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
