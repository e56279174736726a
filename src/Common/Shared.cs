using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace H
{
    /// <summary>
    /// The scene's one instance of T, found when first asked for; after a scene reload the new
    /// scene's instance is found again. With create, a missing one is made.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T GetInstance(bool create = true)
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            if (instance == null && create)
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return instance;
        }
    }

    public static class MathInt
    {
        /// <summary>
        /// Both bounds are included.
        /// </summary>
        public static bool Contains(float value, float min, float max)
        {
            return value >= min && value <= max;
        }

        public static long Max(long a, long b)
        {
            return a > b ? a : b;
        }
    }

    /// <summary>
    /// The main camera's visible area in world units.
    /// </summary>
    public static class GameplaySizeUtils
    {
        public static float Height => Camera.main.orthographicSize * 2f;
        public static float Width => Height * Camera.main.aspect;
    }

    public static class AnimationConstants
    {
        public const float MENU_SHOW_DURATION = 0.4f;
        public const float MENU_HIDE_DURATION = 0.3f;
        public const float MENU_BUTTON_SHOW_DURATION = 0.3f;
        public const float MENU_BUTTON_HIDE_DURATION = 0.2f;
        public const float GAMEPLAY_PREPARE_DURATION = 1f;
    }

    /// <summary>
    /// A number shown in the object's Text; an animated change pulses the text.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class ValueField : MonoBehaviour
    {
        public void SetValue(long value, bool animate = false)
        {
            GetComponent<Text>().text = value.ToString();
            if (animate)
            {
                transform.DOKill(true);
                transform.DOScale(1.2f, 0.1f).SetLoops(2, LoopType.Yoyo);
            }
        }
    }
}
