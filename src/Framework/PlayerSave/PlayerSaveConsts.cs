/*
 * Builds slash-separated key paths for player save data from a few base names; each path sits
 * under a per-player segment filled through placeholder {0}, and per-game paths add a second
 * placeholder {1}.
 */
namespace H.Framework.PlayerSave
{
    public static class PlayerSaveConsts
    {
        public const string PROFILE_SAVE = "playerProfile";
        public const string PLAYER_SAVES = "playerSaves";
        public const string PLAYER_GAMES_SAVES = "games";
        public const string PLAYER_WALLET = "wallet";
        public const string STATISTICS = "statistics";

        public const string PLAYER_SAVE_PATH = PLAYER_SAVES + "/{0}/";
        public const string PLAYER_SAVE_PROFILE_PATH = PLAYER_SAVE_PATH + PROFILE_SAVE;
        public const string PLAYER_SAVE_WALLET_PATH = PLAYER_SAVE_PATH + PLAYER_WALLET;
        /// <summary>
        /// With string.Format and the arguments "p1" and "g2", this gives
        /// "playerSaves/p1/games/g2/save".
        /// </summary>
        public const string PLAYER_SAVE_GAME_PATH = PLAYER_SAVE_PATH + PLAYER_GAMES_SAVES + "/{1}/save";
        public const string PLAYER_SAVE_GAME_WALLET_PATH = PLAYER_SAVE_PATH + PLAYER_GAMES_SAVES + "/{1}/wallet";
        public const string PLAYER_PROFILE_STATISTICS_PATH = PLAYER_SAVE_PATH + STATISTICS;
        public const string PLAYER_GAME_STATISTICS_PATH = PLAYER_SAVE_PATH + PLAYER_GAMES_SAVES + "/{1}/" + STATISTICS;
    }
}
