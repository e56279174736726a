/*
 * Entry point that sets the frame rate, starts common game services, reads the wallet, and then
 * loads the gameplay scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using H.Common;

namespace H.Games.Tower
{
    public class MainLoader : MonoBehaviour
    {
        /// <summary>
        /// Invoke with zero delay runs Load later rather than inside Start.
        /// </summary>
        private void Start() => Invoke("Load", 0f);
        private void Load()
        {
            Application.targetFrameRate = 60;
            HCommon.Game.GameStart();
            HCommon.Save.GetGameWallet();
            LoadScenes();
        }

        public static void LoadScenes()
        {
            // The single-mode load replaces all open scenes, so the UI scene has to be added after
            // it. The reverse order would unload the UI.
            SceneManager.LoadScene("TowerGameplay");
            SceneManager.LoadScene("TowerGameplayUI", LoadSceneMode.Additive);
        }
    }
}
