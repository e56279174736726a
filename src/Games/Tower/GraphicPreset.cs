/*
 * ScriptableObject asset that describes one selectable visual set. GraphicPresetsProvider looks it
 * up by id, and WeatherController reads its weatherPresets when the set changes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace H.Games.Tower
{
    [CreateAssetMenu(fileName = "GraphicPreset", menuName = "TeldaLix/GraphicPreset")]
    public class GraphicPreset : ScriptableObject
    {
        public int id;
        public Transform backgroundPreset;
        /// <summary>
        /// These are the height-keyed weather presets that WeatherController blends between.
        /// </summary>
        public WeatherPresetEntry[] weatherPresets;
        public List<WindowSet> windowSets;
        public bool shine;
        public List<CondignationParameters> condignationParameters;
        public float brickProbability;
        public bool roof;
        public bool reinforcement;
        public Sprite finisher;
        public List<Color> coreColors;
        public int segmentsPerCondignation;
    }
}
