using System.Collections.Generic;
using UnityEngine;

namespace H.Framework.Config
{
    /// <summary>
    /// A game's own settings, kept beside the hub's config of that game.
    /// </summary>
    public abstract class AbstractConfig : ScriptableObject
    {
    }

    /// <summary>
    /// The hub's config of a game: its id (the save paths and leaderboard use it), its custom
    /// config and the vanity items the customization window lists, by category.
    /// </summary>
    public class GameConfig
    {
        public string GameId;
        public AbstractConfig CustomConfig;
        public Dictionary<string, List<string>> VanityItems = new Dictionary<string, List<string>>();
    }

    public class ConfigApi
    {
        private readonly GameConfig runningGame;

        public ConfigApi(GameConfig runningGame)
        {
            this.runningGame = runningGame;
        }

        public GameConfig GetGameConfig()
        {
            return runningGame;
        }
    }
}
