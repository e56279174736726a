/*
 * Wraps the shared HCommon save, shop and leaderboard services for the tower game. Best score,
 * best floor and the selected vanity item live in the TowerSaveData read from API.Save; each
 * setter writes only on an improvement and then saves. Soft currency goes straight to
 * HCommon.Shop. It listens for vanity item clicks and for finished saves. OnBestScoreChanged is
 * raised after a new local best and whenever a TowerSaveData save finishes.
 */
using H.Common;
using UnityEngine.Events;
using API = H.Common.HCommon;

namespace H.Games.Tower
{
    public class PlayerSaveController : Singleton<PlayerSaveController>
    {
        public UnityAction PlayerSaveInitialized;
        public UnityAction<long> OnBestScoreChanged;

        bool isQuitting;

        /// <summary>
        /// Not cached: each access asks API.Save for the current TowerSaveData.
        /// </summary>
        TowerSaveData towerSaveData
        {
            get
            {
                return API.Save.GetGameSave<TowerSaveData>();
            }
        }
        
        void Awake()
        {
            RetreivePlayerSaveData();
            API.Windows.OnVanityItemButtonClick += SaveSelectedItem;
            API.Save.OnSaveFinished += OnSaveUpdateEvent;
        }

        void RetreivePlayerSaveData()
        {
            // Fires from Awake, so only listeners attached before this Awake receive it.
            if(PlayerSaveInitialized != null) { PlayerSaveInitialized(); }
        }

        void SaveSelectedItem(string category, string id)
        {
            towerSaveData.selectedItemCategory = category;
            towerSaveData.selectedItemId = id;
            SavePlayerSaveData();
        }

        public int GetSelectedSet()
        {
            return towerSaveData.GetSelectedItemId;
        }

        public int GetBestScore()
        {
            return (int)towerSaveData.GetBestScore();
        }

        public void TrySetBestScore(int score)
        {
            // Only a strictly higher score counts, so an equal score changes nothing. A new best
            // is sent to the default leaderboard before the save is written.
            if (score > towerSaveData.GetBestScore())
            {
                towerSaveData.SetBestScore(score, true);

                API.Leaderboards.SetScoreDefault(score);

                SavePlayerSaveData();

                if(OnBestScoreChanged != null) { OnBestScoreChanged(score); }
            }
        }

        public void AddCurrency(int count)
        {
            HCommon.Shop.TryAddSoftCurrency(count);
        }

        public void RemoveCurrency(int count)
        {
            HCommon.Shop.TryRemoveSoftCurrency(count);
        }

        public int GetCurrency()
        {
            return (int)HCommon.Shop.GetSoftCurrency();
        }

        public int GetBestFloor()
        {
            return towerSaveData.bestFloor;
        }

        public void TrySetBestFloor(int floor)
        {
            // Same rule as the score: only a strictly higher floor is stored and saved.
            if(floor > towerSaveData.bestFloor)
            {
                towerSaveData.bestFloor = floor;
                SavePlayerSaveData();
            }
        }

        void SavePlayerSaveData()
        {
            HCommon.Save.SaveGame(towerSaveData, false);
        }

        void OnSaveUpdateEvent(AbstractSaveData saveData)
        {
            // Exact type match, so a subclass of TowerSaveData would not raise the event.
            if(saveData.GetType() == typeof(TowerSaveData))
            {
                var towerSave = saveData as TowerSaveData;
                if (OnBestScoreChanged != null) { OnBestScoreChanged(towerSave.GetBestScore()); }
            }
        }

        void OnApplicationQuit()
        {
            isQuitting = true;
        }

        void OnDestroy()
        {
            // Unsubscribing is skipped once OnApplicationQuit has run, so teardown during quit
            // does not touch the API services.
            if (!isQuitting)
            {
                API.Windows.OnVanityItemButtonClick -= SaveSelectedItem;
                API.Save.OnSaveFinished -= OnSaveUpdateEvent;
            }
        }
    }

    public class PlayerSaveData
    {
        public int bestScore;
        public int bestFloor;
        public int coinCount;
    }
}
