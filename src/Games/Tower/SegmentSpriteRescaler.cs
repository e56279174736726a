/*
 * Stretches this child's horizontal scale by the parent segment's size relative to its default
 * size. This keeps decorations matched to a resized segment.
 */
using UnityEngine;

namespace H.Games.Tower
{
    public class SegmentSpriteRescaler : MonoBehaviour
    {
        private void Awake()
        {
            SegmentMover segmentMover = GetComponentInParent<SegmentMover>();

            // Size 3 with default 2 gives a factor of 1.5. The parent's values must already be set
            // when this Awake runs, and a zero defaultSize would give an infinite or NaN factor.
            float scale_factor = segmentMover.size / segmentMover.defaultSize;

            Vector3 item_transform_scale = transform.localScale;
            item_transform_scale.x *= scale_factor;
            transform.localScale = item_transform_scale;
        }
    }
}
