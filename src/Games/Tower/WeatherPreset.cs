/*
 * ScriptableObject asset holding one weather state: colors plus 0..1 intensities. Element
 * controllers blend between two of these and scale the intensities by their own maximums.
 */
using UnityEngine;

namespace H.Games.Tower
{
    [CreateAssetMenu(fileName = "WeatherPreset", menuName = "TeldaLix/WeatherPreset")]
    public class WeatherPreset : ScriptableObject
    {
        public Color bgColor = Color.white;
        public Color cloudsColor = Color.white;

        /// <summary>
        /// These intensities act as multipliers. For example, 0.5 rain gives half of
        /// RainController's targetEmission.
        /// </summary>
        [Range(0f, 1f)] public float rainIntensity;
        [Range(0f, 1f)] public float lightningIntensity;
        [Range(0f, 1f)] public float starsIntensity;
        [Range(0f, 1f)] public float cloudIntensity;

        [Range(0, 1f)] public float citySoundIntensity;
        [Range(0, 1f)] public float higherCitySoundIntensity;
        [Range(0, 1f)] public float veryHighSoundIntensity;
    }
}
