/*
 * Tracks a game run against the saved statistics and the framework's windows. GameStart and
 * GameLost each bump a counter in the statistics save and write it locally. GameEnded and QuitGame
 * flush every loaded save to disk. The internal Raise methods fire the public events, and
 * RaiseGameplayStart is also the only place that re-arms the continue offer for a new run.
 */
using System;
using UnityEngine;

namespace H.Common
{
    public class PauseState
    {
        public bool isGamePaused;

        public PauseState(bool isGamePaused)
        {
            this.isGamePaused = isGamePaused;
        }
    }

    /// <summary>
    /// The running game's life: its start, end and loss, and the events the framework's windows
    /// and HUD raise. A loss offers the continue window once a run, then the result window.
    /// </summary>
    public class GameApi
    {
        public event Action<PauseState> OnGamePaused;
        public event Action OnGameplayStart;
        public event Action OnGameContinue;
        public event Action OnGameRestart;

        /// <summary>
        /// This is cleared only by RaiseGameplayStart; RaiseGameContinue leaves it set. So a run
        /// that goes lose, continue, lose again opens the result window on the second loss.
        /// </summary>
        private bool continueOffered;

        public void GameStart()
        {
            StatisticsSaveData statistics = HCommon.Save.GetGameStatisticsSaveData();
            // The true argument keeps this save local, with no cloud upload.
            statistics.gameStarts++;
            HCommon.Save.SaveGame(statistics, true);
        }

        public void GameEnded()
        {
            // This writes every save loaded so far to disk, not just the statistics.
            HCommon.Save.SaveLoadedLocally();
        }

        public void GameLost()
        {
            StatisticsSaveData statistics = HCommon.Save.GetGameStatisticsSaveData();
            statistics.gamesLost++;
            HCommon.Save.SaveGame(statistics, true);

            if (continueOffered)
            {
                HCommon.Windows.OpenResult();
            }
            else
            {
                continueOffered = true;
                HCommon.Windows.OpenContinue();
            }
        }

        public void QuitGame()
        {
            // Saving comes before quitting so that loaded data reaches disk first.
            GameEnded();
            Application.Quit();
        }

        internal void RaiseGamePaused(bool isGamePaused)
        {
            OnGamePaused?.Invoke(new PauseState(isGamePaused));
        }

        internal void RaiseGameplayStart()
        {
            continueOffered = false;
            OnGameplayStart?.Invoke();
        }

        internal void RaiseGameContinue()
        {
            OnGameContinue?.Invoke();
        }

        internal void RaiseGameRestart()
        {
            OnGameRestart?.Invoke();
        }
    }
}
