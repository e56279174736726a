/*
 * Loads and saves ScriptableObject save data as JSON, caching one instance per formatted path.
 * Each getter formats a PlayerSaveConsts path with the local player id and the current game id.
 * Load then returns the cached instance, or reads the file, merges any cloud copy and records the
 * path. SaveGame looks that path up again, so it accepts only objects that came from Load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using H.Framework.PlayerSave;
using Services;
using UnityEngine;

namespace H.Common
{
    /// <summary>
    /// Saves as JSON files under the save folder, at the PlayerSaveConsts paths of the one local
    /// profile and the running game. A save that is not local also goes to the cloud storage, and
    /// a cloud copy found on load is merged in.
    /// </summary>
    public class SaveApi
    {
        public const string LOCAL_PLAYER_ID = "local";

        public event Action<AbstractSaveData> OnSaveFinished;

        /// <summary>
        /// These two maps are kept in step by Load: path to instance, and instance back to path.
        /// </summary>
        private readonly Dictionary<string, AbstractSaveData> loaded = new Dictionary<string, AbstractSaveData>();
        private readonly Dictionary<AbstractSaveData, string> paths = new Dictionary<AbstractSaveData, string>();

        public T GetGameSave<T>() where T : GameSaveData
        {
            return Load<T>(PlayerSaveConsts.PLAYER_SAVE_GAME_PATH);
        }

        public PlayerGameWalletSave GetGameWallet()
        {
            return Load<PlayerGameWalletSave>(PlayerSaveConsts.PLAYER_SAVE_GAME_WALLET_PATH);
        }

        public StatisticsSaveData GetGameStatisticsSaveData()
        {
            return Load<StatisticsSaveData>(PlayerSaveConsts.PLAYER_GAME_STATISTICS_PATH);
        }

        public void SaveGame(AbstractSaveData save, bool locally)
        {
            // A save not obtained through one of the getters throws KeyNotFoundException here.
            string path = paths[save];
            string json = JsonUtility.ToJson(save);
            string file = FileOf(path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, json);
            // Cloud upload needs both a non-local call and a save that is not IsLocal. GameApi and
            // ShopApi always pass true, so their writes stay on disk.
            if (!locally && !save.IsLocal)
            {
                CloudStorage.Upload(path, json);
            }
            // This fires after the file write, whether or not an upload happened.
            OnSaveFinished?.Invoke(save);
        }

        internal void SaveLoadedLocally()
        {
            // Iterating a copy keeps the loop valid if loaded changes during SaveLocally.
            foreach (AbstractSaveData save in new List<AbstractSaveData>(loaded.Values))
            {
                save.SaveLocally();
            }
        }

        private static string FileOf(string path)
        {
            // For example, path "local/7/wallet" becomes
            // "<persistentDataPath>/local/7/wallet.json".
            return Path.Combine(Application.persistentDataPath, path + ".json");
        }

        private T Load<T>(string pathFormat) where T : AbstractSaveData
        {
            // Placeholder {0} takes "local" and {1} the game id. A format such as "{0}/{1}/wallet"
            // with GameId 7 gives "local/7/wallet".
            string path = string.Format(pathFormat, LOCAL_PLAYER_ID, HCommon.Config.GetGameConfig().GameId);
            if (loaded.TryGetValue(path, out AbstractSaveData cached))
            {
                // A cached entry is returned without rereading the file. The cast throws if that
                // path was first loaded as a different type.
                return (T)cached;
            }

            T save = ScriptableObject.CreateInstance<T>();
            string file = FileOf(path);
            // With no file, the instance keeps the defaults that CreateInstance gives it.
            if (File.Exists(file))
            {
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file), save);
            }
            // A null download means there is no cloud copy, and the local data stands as loaded.
            string cloudJson = save.IsLocal ? null : CloudStorage.Download(path);
            if (cloudJson != null)
            {
                T cloudCopy = ScriptableObject.CreateInstance<T>();
                JsonUtility.FromJsonOverwrite(cloudJson, cloudCopy);
                // The local data is read first and the cloud copy is then merged into it. The
                // cloud copy is a separate instance used only for the merge.
                save.MergeSave(cloudCopy);
            }
            // The instance is cached even when no file existed, so later getters share it and
            // SaveGame can find its path.
            loaded[path] = save;
            paths[save] = path;
            return save;
        }
    }
}
