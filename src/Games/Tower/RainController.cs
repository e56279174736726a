/*
 * Scales the rain particle emission to the blended rain intensity and starts the system once there
 * is rain.
 */
using UnityEngine;
using H.Games.Tower;

namespace H.Games.Tower
{
    public class RainController : WeatherElementController
    {
        [SerializeField] private ParticleSystem rainParticles;
        [SerializeField] private float targetEmission;



        public override void Lerp(WeatherPreset preset1, WeatherPreset preset2, float t)
        {
            ParticleSystem.EmissionModule emission = rainParticles.emission;
            // For example, a targetEmission of 200 with intensities 0.2 and 0.6 at t 0.5 gives 0.4
            // * 200 = 80 particles per second.
            float currentEmission = targetEmission * Mathf.Lerp(preset1.rainIntensity, preset2.rainIntensity, t);
            emission.rateOverTime = currentEmission;

            // The system is never stopped here. A zero rate only ends new emission, and existing
            // drops finish their lifetime.
            if (!rainParticles.isPlaying && currentEmission > 0f)
            {
                rainParticles.Play();
            }
        }
    }
}
