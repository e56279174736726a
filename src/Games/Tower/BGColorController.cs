/*
 * Tints the camera background from the weather blend and flickers it toward white as lightning.
 * Lerp, called by WeatherController, stores a target color and a lightning preset. Update turns
 * Perlin noise over time into a flash amount and plays thunder while a flash is under way.
 */
using UnityEngine;
using H.Games.Tower;

namespace H.Games.Tower
{
    public class BGColorController : WeatherElementController
    {
        [SerializeField] private Camera mainCamera;
        [SerializeField] private LightningPreset minPreset;
        [SerializeField] private LightningPreset maxPreset;
        private Color targetColor;
        private LightningPreset currentPreset;
        private AudioController soundController;



        /// <summary>
        /// The audio controller is fetched in Awake so it is ready before the first Update can
        /// request thunder.
        /// </summary>
        private void Awake()
        {
            soundController = AudioController.GetInstance();
        }
        public override void Lerp(WeatherPreset preset1, WeatherPreset preset2, float t)
        {
            targetColor = Color.Lerp(preset1.bgColor, preset2.bgColor, t);
            float currentLightningIntensity = Mathf.Lerp(preset1.lightningIntensity, preset2.lightningIntensity, t);
            // The blended lightning intensity picks a point between the two serialized presets.
            // For example, an intensity of 0.25 gives values a quarter of the way from minPreset
            // to maxPreset.
            currentPreset = LightningPreset.Lerp(minPreset, maxPreset, currentLightningIntensity);
        }
        private void Update()
        {
            float noise = Mathf.PerlinNoise(currentPreset.frequency * Time.time, 0f);
            // With v = amplitude * noise + (1 - threshold), any v below 1 counts as a flash. For
            // example, threshold 0.3, amplitude 0.5 and noise 0.2 give v = 0.8, which plays
            // thunder.
            if (currentPreset.amplitude * noise + (1 - currentPreset.threshold) < 1)
            {
                soundController.TryPlayThunderClip();
            }
            // Color.Lerp clamps v to 0..1. At v = 1 or more the target color shows in full, and
            // lower v pulls the background toward white.
            mainCamera.backgroundColor = Color.Lerp(Color.white, targetColor, currentPreset.amplitude * noise + (1 - currentPreset.threshold));
        }
    }
}
