using H.Common;
using H.Common.Analytics;
using H.Framework.PlayerSave;
using System.Collections.Generic;

namespace H.Games.Tower
{
    /// <summary>
    /// The Tower analytics controller
    /// </summary>
    public class TowerAnalyticsController : BaseAnalyticsController
    {
        /// <summary>
        /// Awake is called when the script instance is being loaded.
        /// </summary>
        void Awake()
        {
            CheckForOtherInstances<TowerAnalyticsController>();
        }

        #region BaseAnalyticsController

        /// <summary>
        /// Adds game specific parameters to the custom event data.
        /// </summary>
        /// <param name="customEventData">The custom event data to add the additional parameters to.</param>
        protected override void AddParameters(ref CustomEventData customEventData)
        {
            // Reads the wallet, game save and statistics save. Base-class events carry these
            // values, so each event reports the state current when it is built.
            PlayerGameWalletSave playerGameWalletSave = HCommon.Save.GetGameWallet();
            TowerSaveData gameSaveData = HCommon.Save.GetGameSave<TowerSaveData>();
            StatisticsSaveData statisticsSaveData = HCommon.Save.GetGameStatisticsSaveData();

            //General
            customEventData.AdditionalParameters[AnalyticsConst.PARAM_CHIPS] = (int)playerGameWalletSave.GameCurrency;
            // The count includes the game just started, because OnGameplayStart adds to it before
            // calling the base. Without a game save both are left out.
            if (gameSaveData != null)
            {
                customEventData.AdditionalParameters[AnalyticsConst.PARAM_GAMES] = (int)gameSaveData.GetGamesPlayed();
                customEventData.AdditionalParameters[AnalyticsConst.PARAM_BEST_SCORE] = (int)gameSaveData.GetBestScore();
            }

            //Statistics
            foreach (KeyValuePair<string, object> kvp in statisticsSaveData.BuildParametersDictionary())
            {
                // Statistic keys overwrite general parameters of the same name, since they are
                // written after them.
                customEventData.AdditionalParameters[kvp.Key] = kvp.Value;
            }
        }

        /// <summary>
        /// Called when gameplay starts.
        /// </summary>
        protected override void OnGameplayStart()
        {
            TowerSaveData gameSaveData = HCommon.Save.GetGameSave<TowerSaveData>();

            // With no game save nothing is counted and the base start handling is skipped too.
            if (gameSaveData == null)
            {
                return;
            }

            // Counted before the base call so the start event already includes this game.
            gameSaveData.AddGamesPlayed(true);

            base.OnGameplayStart();
        }

        #endregion
    }
}
