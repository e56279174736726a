/*
 * Serializable lightning parameters with a component-wise blend. BGColorController uses them to
 * shape the flash timing and strength.
 */
using UnityEngine;

namespace H.Games.Tower
{
    [System.Serializable]
    public struct LightningPreset
    {
        public float frequency;
        public float amplitude;
        /// <summary>
        /// A higher threshold lowers the baseline value in BGColorController, so flashes are more
        /// likely.
        /// </summary>
        [Range(0f, 1f)] public float threshold;

        /// <summary>
        /// Mathf.Lerp clamps t to 0..1. For example, frequencies of 1 and 5 at t 0.25 give 2.
        /// </summary>
        public static LightningPreset Lerp(LightningPreset preset1, LightningPreset preset2, float t)
        {
            return new LightningPreset()
            {
                frequency = Mathf.Lerp(preset1.frequency, preset2.frequency, t),
                amplitude = Mathf.Lerp(preset1.amplitude, preset2.amplitude, t),
                threshold = Mathf.Lerp(preset1.threshold, preset2.threshold, t)
            };
        }
    }
}
