/*
 * Converts gameplay results into saved currency, and prices, sells and logs power-ups. Awake
 * builds the cost table from the tower config and subscribes to two events: points achieved, which
 * pays per scoring event, and gameplay loss, which pays per segment. A power-up purchase checks
 * the price against the saved balance, deducts it and reports an analytics event.
 */
using System.Collections.Generic;
using H.Common;
using H.Common.Analytics;
using UnityEngine;

namespace H.Games.Tower
{
    public class CurrencyController : Singleton<CurrencyController>
    {
        private PlayerSaveController playerSaveController;
        private GameplayController gameplayController;
        private CoinDoublerPowerUp coinDoublerPowerUp;
        private ProgressionController progressionController;
        private SegmentSpawner segmentSpawner;

        private Dictionary<PowerUpType, PowerUpCost> powerUpCostsDictionary;

        private void Awake()
        {
            playerSaveController = Singleton<PlayerSaveController>.GetInstance(true);
            gameplayController = Singleton<GameplayController>.GetInstance(true);
            gameplayController.GameplayLost += OnGameplayLost;
            coinDoublerPowerUp = Singleton<CoinDoublerPowerUp>.GetInstance(true);
            progressionController = Singleton<ProgressionController>.GetInstance(true);
            progressionController.PointsAchieved += OnPointsAchieved;
            segmentSpawner = Singleton<SegmentSpawner>.GetInstance(true);
            PrepareCostDictionary();
        }

        private TowerCustomConfig CustomConfig
        {
            get
            {
                // The as-cast gives null when the game config's custom config is not a
                // TowerCustomConfig, and each caller then fails on member access.
                return HCommon.Config.GetGameConfig().CustomConfig as TowerCustomConfig;
            }
        }

        private void PrepareCostDictionary()
        {
            // Only these five types are mapped; any other PowerUpType makes GetPowerUpCost throw
            // KeyNotFoundException.
            powerUpCostsDictionary = new Dictionary<PowerUpType, PowerUpCost>();
            TowerCustomConfig config = CustomConfig;
            powerUpCostsDictionary[PowerUpType.CoinDoubler] = config.coinDoublerPowerUp;
            powerUpCostsDictionary[PowerUpType.Headstart] = config.headstartPowerUp;
            powerUpCostsDictionary[PowerUpType.LifeInsurance] = config.lifeInsurancePowerUp;
            powerUpCostsDictionary[PowerUpType.Slow] = config.slowPowerUp;
            powerUpCostsDictionary[PowerUpType.Undo] = config.undoPowerUp;
        }

        private void OnPointsAchieved(int count, int overall, float factor)
        {
            if (count <= 0)
            {
                return;
            }
            TowerCustomConfig config = CustomConfig;
            // The minimum is checked before doubling. Example: 7 points at factor 0.3 give 2.1; if
            // that meets minimalCurrencyGain, the doubler makes it 4.2, and Ceil rounds it up to
            // 5.
            float realValue = count * config.pointsToCurrencyFactor;
            if (realValue < config.minimalCurrencyGain)
            {
                return;
            }
            if (coinDoublerPowerUp.on)
            {
                realValue *= 2;
            }
            int roundedValue = (int)Mathf.Ceil(realValue);
            playerSaveController.AddCurrency(roundedValue);
        }

        private void OnGameplayLost()
        {
            // Pays for segments beyond the first two, e.g. 12 segments at 5 each give 50; two
            // segments give 0, and fewer give a negative amount.
            int currency = (segmentSpawner.segments.Count - 2) * CustomConfig.currencyPerSegment;
            playerSaveController.AddCurrency(currency);
        }

        public bool CanBuyPowerup(PowerUpType type, int usageCount = 0)
        {
            return GetPowerUpCost(type, usageCount) <= playerSaveController.GetCurrency();
        }

        public int GetPowerUpCost(PowerUpType type, int usageCount = 0)
        {
            // Cost is constantCost + costAddition * usageCount, plus costModifier^usageCount when
            // that power, truncated to int, exceeds 1. Example: 100, 50 and 2 at usage 3 give 100
            // + 150 + 8 = 258. At usage 0 the power is 1, so the first purchase costs
            // constantCost.
            return powerUpCostsDictionary[type].constantCost + powerUpCostsDictionary[type].costAddition * usageCount +
                ((int)Mathf.Pow(powerUpCostsDictionary[type].costModifier, usageCount) > 1 ? (int)Mathf.Pow(powerUpCostsDictionary[type].costModifier, usageCount) : 0);
        }

        public bool BuyPowerUp(PowerUpType type, int usageCount = 0)
        {
            if (CanBuyPowerup(type, usageCount))
            {
                // The cost is computed again here with the same arguments, so it matches the
                // amount CanBuyPowerup checked.
                int powerUpCost = GetPowerUpCost(type, usageCount);
                playerSaveController.RemoveCurrency(powerUpCost);
                LogBuyPowerUp(type, usageCount, powerUpCost);
                return true;
            }
            else
            {
                return false;
            }
        }

        private void LogBuyPowerUp(PowerUpType type, int usageCount, int price)
        {
            // Slow and Undo are reported as in-game add-ons and the other three as menu add-ons;
            // the price goes in as the value parameter.
            switch (type)
            {
                case PowerUpType.Slow:
                    LogBuy("time_lapse_activated", AnalyticsConst.PARAM_INGAME_ADDONS, price);
                    break;
                case PowerUpType.Undo:
                    LogBuy("undo_activated", AnalyticsConst.PARAM_INGAME_ADDONS, price);
                    break;
                case PowerUpType.Headstart:
                    LogBuy("headstart_activated", AnalyticsConst.PARAM_MENU_ADDONS, price);
                    break;
                case PowerUpType.CoinDoubler:
                    LogBuy("coin_doubler_activated", AnalyticsConst.PARAM_MENU_ADDONS, price);
                    break;
                case PowerUpType.LifeInsurance:
                    LogBuy("insurance_activated", AnalyticsConst.PARAM_MENU_ADDONS, price);
                    break;
            }
        }

        private void LogBuy(string eventName, string st2, int price)
        {
            // Sends one custom event to three analytics targets at once, with the gameplay value
            // and the given category.
            HCommon.Analytics.LogCustomEvent(new CustomEventData(eventName, AnalyticsConst.VALUE_GAMEPLAY, st2,
                new Dictionary<string, object>()
                {
                    { AnalyticsConst.PARAM_VALUE, price}
                }, AnalyticsTarget.HBI | AnalyticsTarget.Firebase | AnalyticsTarget.AppsFlyer));
        }

        private void OnDestroy()
        {
            if (gameplayController != null)
            {
                gameplayController.GameplayLost -= OnGameplayLost;
            }

            if (progressionController != null)
            {
                progressionController.PointsAchieved -= OnPointsAchieved;
            }
        }
    }
}
