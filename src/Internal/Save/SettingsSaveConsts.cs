/*
 * Builds per-player settings save keys from the shared player save path and keeps its {0}
 * placeholder.
 */
using H.Framework.PlayerSave;

namespace H.Internal.Save
{
    public static class SettingsSaveConsts
    {
        /// <summary>
        /// Resolves to "playerSaves/{0}/settings/", and the trailing slash lets each name below
        /// join without another one.
        /// </summary>
        public const string SETTINGS_PATH = PlayerSaveConsts.PLAYER_SAVE_PATH + "settings/";
        public const string SYSTEM_SETTINGS_PATH = SETTINGS_PATH + "systemSettings";
        public const string SOCIAL_SETTINGS_PATH = SETTINGS_PATH + "socialSettings";
        public const string REMINDERS_SETTINGS_PATH = SETTINGS_PATH + "remindersSettings";
        public const string HUB_TUTORIAL_SETTINGS_PATH = SETTINGS_PATH + "hubTutorialSettings";
    }
}
