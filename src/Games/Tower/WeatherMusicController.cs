/*
 * Blends four ambient sound levels between two weather presets and pushes each level to the audio
 * controller.
 */
using UnityEngine;

namespace H.Games.Tower
{
    public class WeatherMusicController : WeatherElementController
    {
        private AudioController audioController;

        private void Start()
        {
            audioController = Singleton<AudioController>.GetInstance(true);
        }

        public override void Lerp(WeatherPreset preset1, WeatherPreset preset2, float t)
        {
            // Mathf.Lerp clamps t to 0..1, so t = 0 gives preset1's levels, 1 gives preset2's, and
            // 0.5 gives their midpoint.
            audioController.SetRainAudio(Mathf.Lerp(preset1.rainIntensity, preset2.rainIntensity, t));
            audioController.SetCitySoundAudio(Mathf.Lerp(preset1.citySoundIntensity, preset2.citySoundIntensity, t));
            audioController.SetHigherCitySoundAudio(Mathf.Lerp(preset1.higherCitySoundIntensity, preset2.higherCitySoundIntensity, t));
            audioController.SetVeryHighSoundAudio(Mathf.Lerp(preset1.veryHighSoundIntensity, preset2.veryHighSoundIntensity, t));
        }
    }
}
