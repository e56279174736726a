/*
 * Gives other code read and write access to the sprite of the SpriteRenderer on the same object,
 * which Awake caches. The property must not be used before Awake has run.
 */
using UnityEngine;

namespace H.Games.Tower
{
    public class SegmentBricks : MonoBehaviour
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
            }
        }
    }
}
