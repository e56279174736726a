/*
 * Holds data types for the tower game: serializable combo tuning values, per-flag combo results,
 * speed progression choices, power-up kinds, and difficulty values for speed and spawn side.
 */
using UnityEngine;

namespace H.Games.Tower
{
    /// <summary>
    /// Serializable lets Unity show and save these fields in the Inspector when the struct is a
    /// field of a serialized object.
    /// </summary>
    [System.Serializable]
    public struct FlagComboParameters
    {
        public int segmentBetweenCount;
        public int perfectFlagsToComboCount;
        public float enlargeFactor;
        public int pointsPerPerfect;
        public int pointsPerCombo;
    }

    public enum SpeedProgressionMode
    {
        segmentCountBased,
        mistakeCountBased
    }

    public enum SpeedProgressionFunction
    {
        linear,
        exponential
    }

    public struct FlagComboStatus
    {
        public bool flagAchieved;
        public int perfectFlagCount;
        public bool perfectFlagAchieved;
        public bool comboAchieved;
        public bool maximumComboMode;
    }

    public enum PowerUpType
    {
        Slow,
        Undo,
        Headstart,
        CoinDoubler,
        LifeInsurance
    }

    public struct DifficultyParameters
    {
        public float speed;
        public bool rightPositionSpawn;
    }
}
