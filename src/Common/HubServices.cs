using System.Collections.Generic;
using Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace H.Common
{
    public enum SFXType
    {
        Locked
    }

    /// <summary>
    /// The framework's own sounds, played on a source kept across scene loads.
    /// </summary>
    public class AudioApi
    {
        private AudioSource source;
        private readonly Dictionary<SFXType, AudioClip> clips = new Dictionary<SFXType, AudioClip>();

        public void PlaySFX(SFXType type)
        {
            if (source == null)
            {
                var audioObject = new GameObject("HCommonAudio");
                Object.DontDestroyOnLoad(audioObject);
                source = audioObject.AddComponent<AudioSource>();
            }
            if (!clips.TryGetValue(type, out AudioClip clip))
            {
                clips[type] = clip = new AudioClip { name = type.ToString() };
            }
            source.PlayOneShot(clip);
        }
    }

    public class ScenesApi
    {
        /// <summary>
        /// The startup scene is the loader at build index 0.
        /// </summary>
        public void LoadStartupScene()
        {
            SceneManager.LoadScene(0);
        }
    }

    public class LeaderboardsApi
    {
        /// <summary>
        /// Submits to the running game's default board.
        /// </summary>
        public void SetScoreDefault(long score)
        {
            LeaderboardService.Submit(HCommon.Config.GetGameConfig().GameId, score);
        }
    }

    /// <summary>
    /// The in-game HUD: the score and a pause button that pauses through the framework.
    /// </summary>
    public class GameplayInterfaceApi
    {
        public Text Score { get; private set; }
        public Button PauseButton { get; private set; }

        public void Create(Transform parent)
        {
            var hud = new GameObject("GameplayInterface", typeof(RectTransform));
            hud.transform.SetParent(parent, false);
            Score = new GameObject("Score", typeof(RectTransform)).AddComponent<Text>();
            Score.transform.SetParent(hud.transform, false);
            Score.text = "0";
            var pauseObject = new GameObject("Pause", typeof(RectTransform));
            pauseObject.transform.SetParent(hud.transform, false);
            pauseObject.AddComponent<Image>();
            PauseButton = pauseObject.AddComponent<Button>();
            PauseButton.onClick.AddListener(() => HCommon.Game.RaiseGamePaused(true));
        }

        public void UpdateScore(long score)
        {
            Score.text = score.ToString();
        }
    }
}
