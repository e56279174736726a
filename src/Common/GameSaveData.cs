using System;
using System.Collections.Generic;
using UnityEngine;

namespace H.Common
{
    /// <summary>
    /// What every hosted game saves: its best score, the games played and the selected vanity
    /// items. A true save argument writes the save at once.
    /// </summary>
    [Serializable]
    public abstract class GameSaveData : AbstractSaveData
    {
        [SerializeField] private long bestScore;
        [SerializeField] private long gamesPlayed;

        public long GetBestScore()
        {
            return bestScore;
        }

        public void SetBestScore(long score, bool save)
        {
            bestScore = score;
            if (save)
            {
                HCommon.Save.SaveGame(this, false);
            }
        }

        public long GetGamesPlayed()
        {
            return gamesPlayed;
        }

        public void AddGamesPlayed(bool save)
        {
            gamesPlayed++;
            if (save)
            {
                HCommon.Save.SaveGame(this, false);
            }
        }

        public abstract Dictionary<string, List<string>> GetSelectedVanityItems();
    }

    /// <summary>
    /// The running game's soft currency, kept on this device.
    /// </summary>
    [Serializable]
    public class PlayerGameWalletSave : AbstractSaveData
    {
        public long GameCurrency;

        public override void MergeSave(AbstractSaveData mergeWith)
        {
            GameCurrency = Math.Max(GameCurrency, ((PlayerGameWalletSave)mergeWith).GameCurrency);
        }

        public override bool IsLocal => true;

        public override void SaveLocally()
        {
            HCommon.Save.SaveGame(this, true);
        }
    }

    /// <summary>
    /// What the framework counts for the running game: starts and losses.
    /// </summary>
    [Serializable]
    public class StatisticsSaveData : AbstractSaveData
    {
        public int gameStarts;
        public int gamesLost;

        public Dictionary<string, object> BuildParametersDictionary()
        {
            return new Dictionary<string, object>()
            {
                { "game_starts", gameStarts },
                { "games_lost", gamesLost }
            };
        }

        public override void MergeSave(AbstractSaveData mergeWith)
        {
            var other = (StatisticsSaveData)mergeWith;
            gameStarts = Math.Max(gameStarts, other.gameStarts);
            gamesLost = Math.Max(gamesLost, other.gamesLost);
        }

        public override bool IsLocal => true;

        public override void SaveLocally()
        {
            HCommon.Save.SaveGame(this, true);
        }
    }
}
