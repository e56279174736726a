/*
 * Scales the star particle emission to the blended stars intensity and starts the system once
 * stars should show.
 */
using UnityEngine;
using H.Games.Tower;

namespace H.Games.Tower
{
    public class StarsController : WeatherElementController
    {
        [SerializeField] private ParticleSystem starsParticles;
        [SerializeField] private float targetEmission;



        public override void Lerp(WeatherPreset preset1, WeatherPreset preset2, float t)
        {
            ParticleSystem.EmissionModule emission = starsParticles.emission;
            // For example, a targetEmission of 50 with intensities 0 and 1 at t 0.3 gives 15
            // particles per second.
            float currentEmission = targetEmission * Mathf.Lerp(preset1.starsIntensity, preset2.starsIntensity, t);
            emission.rateOverTime = currentEmission;
            // Stopping is not needed, because a zero rate ends emission and the particles already
            // shown fade out on their own.
            if (!starsParticles.isPlaying && currentEmission > 0)
            {
                starsParticles.Play();
            }
        }
    }
}
