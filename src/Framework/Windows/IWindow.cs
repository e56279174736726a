
/*
 * Declares a window animation contract whose Show and Hide each return a float, and lists the
 * kinds of window.
 */
namespace H.Framework.Windows
{
    public interface IWindowAnimation
    {
        float Show();
        float Hide();
    }
    
    public enum WindowType
    {
        Settings,
        Profile,
        GameList,
        Leaderboards,
        HardCurrencyShop,
        Error,
        Avatars,
        CreatePlayer,
        Loading,
        Customization,
        InGameLeaderboards,
        InGameCurrencyShop,
        Info,
        FacebookLogin,
        InGameCurrencyTransfer,
        About,
        InGamePause,
        InGameResult,
        AsyncLoader,
        CameraFlash,
        /// <summary>
        /// CameraFlash is 19, so this 21 skips 20, and Start and InGameContinue follow as 22 and
        /// 23.
        /// </summary>
        MiniHub = 21,
        Start,
        InGameContinue,
    }
}
