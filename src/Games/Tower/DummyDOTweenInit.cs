using DG.Tweening;
using UnityEngine;

namespace H.Games.Tower
{
    /// <summary>
    /// Used to prepare DOTween in case when the game is entered in the Tower scene.
    /// </summary>
    public class DummyDOTweenInit : MonoBehaviour
    {
        /// <summary>
        /// Awake is called when the script instance is being loaded.
        /// </summary>
        void Awake()
        {
            // Lets DOTween start with this scene's settings when play starts in the Tower scene
            // rather than in an earlier scene.
            DOTween.Init();
        }
    }
}
