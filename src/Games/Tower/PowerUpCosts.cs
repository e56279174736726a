/*
 * Inspector data for the tower game. PowerUpCost holds three integer price parameters per
 * power-up. TowerCustomConfig is an asset, creatable from the Unity Create menu, that gathers them
 * together with the points-to-currency and per-segment currency settings.
 */
using UnityEngine;

namespace H.Games.Tower
{
    [System.Serializable]
    public class PowerUpCost
    {
        public int constantCost;
        public int costAddition;
        public int costModifier;
    }

    [CreateAssetMenu(fileName = "TowerCustomConfig", menuName = "Dorrania/TowerCustomConfig")]
    public class TowerCustomConfig : H.Framework.Config.AbstractConfig
    {
        public PowerUpCost headstartPowerUp;
        public PowerUpCost coinDoublerPowerUp;
        public PowerUpCost lifeInsurancePowerUp;
        public PowerUpCost undoPowerUp;
        public PowerUpCost slowPowerUp;
        public float pointsToCurrencyFactor;
        public int minimalCurrencyGain;
        public int currencyPerSegment;
    }
}
