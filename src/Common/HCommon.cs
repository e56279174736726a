using H.Common.Analytics;
using H.Framework.Config;
using H.Framework.Windows;

namespace H.Common
{
    /// <summary>
    /// The hub framework's facade: the parts a hosted game calls. The hub starts a game with Start,
    /// which names the running game and its config and gives every part a fresh state.
    /// </summary>
    public static class HCommon
    {
        public static GameApi Game { get; private set; }
        public static WindowsApi Windows { get; private set; }
        public static GameplayInterfaceApi GameplayInterface { get; private set; }
        public static SaveApi Save { get; private set; }
        public static ShopApi Shop { get; private set; }
        public static ConfigApi Config { get; private set; }
        public static AudioApi Audio { get; private set; }
        public static ScenesApi Scenes { get; private set; }
        public static LeaderboardsApi Leaderboards { get; private set; }
        public static AnalyticsApi Analytics { get; private set; }

        public static void Start(GameConfig runningGame)
        {
            Config = new ConfigApi(runningGame);
            Game = new GameApi();
            Windows = new WindowsApi();
            GameplayInterface = new GameplayInterfaceApi();
            Save = new SaveApi();
            Shop = new ShopApi();
            Audio = new AudioApi();
            Scenes = new ScenesApi();
            Leaderboards = new LeaderboardsApi();
            Analytics = new AnalyticsApi();
        }
    }
}
