/*
 * Blends weather by tower height. Each frame it eases a tracked height toward heightTransform,
 * finds the two preset entries around that height, and sends both presets with a 0..1 factor to
 * every element controller. The entries come from the current GraphicPreset and are refreshed
 * whenever the vanity set changes.
 */
using System;
using H.Common;
using UnityEngine;

namespace H.Games.Tower
{
    [Serializable]
    public class WeatherPresetEntry
    {
        [HideInInspector] public float height;
        public WeatherPreset preset;
    }

    public class WeatherController : Singleton<WeatherController>
    {
        [SerializeField] private Transform heightTransform;
        [Space]
        private WeatherPresetEntry[] entries;
        [SerializeField] private WeatherElementController[] controllers;

        private float currentHeight;
        private float targetHeight;
        [SerializeField] private float lerpSpeed = 10f;

        private void OnEnable()
        {
            // The static event is subscribed while the component is enabled and removed in
            // OnDisable, so a disabled controller keeps its old entries.
            GraphicPresetsProvider.OnVanityItemChanged += UpdatePreset;
        }

        private void OnDisable()
        {
            GraphicPresetsProvider.OnVanityItemChanged -= UpdatePreset;
        }

        private void Start()
        {
            // Start loads the entries before the first Update needs them.
            UpdatePreset();
        }

        private void UpdatePreset()
        {
            entries = GraphicPresetsProvider.GetInstance().preset.weatherPresets;
        }

        private void Update()
        {
            targetHeight = heightTransform.position.y;
            // The height moves a fraction of the remaining gap each frame. At 60 fps with
            // lerpSpeed 10, that is about one sixth per frame. It starts from 0, so the weather
            // eases in from the lowest heights.
            currentHeight = Mathf.Lerp(currentHeight, targetHeight, Time.deltaTime * lerpSpeed);
            Lerp(currentHeight);
        }

        private void Lerp(float height)
        {
            WeatherPresetEntry previous = entries[0];
            WeatherPresetEntry next = entries[entries.Length - 1];
            // The forward scan keeps the last entry below the height as previous. The backward
            // scan keeps the earliest entry above it as next. For example, with heights 0, 50 and
            // 100 and a height of 70, previous is 50 and next is 100.
            for (int i = 0; i < entries.Length; i++)
            {
                if (entries[i].height < height)
                {
                    previous = entries[i];
                }
                if (entries[entries.Length - i - 1].height > height)
                {
                    next = entries[entries.Length - i - 1];
                }
            }
            // In that example, t = (70 - 50) / (100 - 50) = 0.4. Outside the entry range, t can
            // fall outside 0..1.
            float t = (height - previous.height) / (next.height - previous.height);

            foreach (WeatherElementController controller in controllers)
            {
                if (controller != null)
                {
                    controller.Lerp(previous.preset, next.preset, t);
                }
            }
        }
    }

    /// <summary>
    /// Base class for every weather effect. It receives two presets and a blend factor and applies
    /// its own part of the weather.
    /// </summary>
    public abstract class WeatherElementController : MonoBehaviour
    {
        public abstract void Lerp(WeatherPreset preset1, WeatherPreset preset2, float t);
    }
}
