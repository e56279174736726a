using System;
using System.Collections.Generic;
using System.Linq;
using H.Common;
using UnityEngine;
using UnityEngine.EventSystems;

namespace H.Framework.Windows
{
    /// <summary>
    /// Opens the framework's windows, each an object named after its WindowType; the last one
    /// opened is on top and is the one closed.
    /// </summary>
    public class WindowsApi
    {
        public event Action<string, string> OnVanityItemButtonClick;

        private readonly List<Window> windows = new List<Window>();

        public Window Current => windows.LastOrDefault(window => window != null);

        public Window OpenStart() => Open(WindowType.Start);
        public Window OpenPause() => Open(WindowType.InGamePause);
        public Window OpenContinue() => Open(WindowType.InGameContinue);
        public Window OpenResult() => Open(WindowType.InGameResult);
        public Window OpenSettings() => Open(WindowType.Settings);
        public Window OpenInGameShop() => Open(WindowType.InGameCurrencyShop);

        /// <summary>
        /// Lists the running game's vanity items, marking the ones the save has selected.
        /// </summary>
        public Window OpenCustomization(GameSaveData save)
        {
            Dictionary<string, List<string>> selected = save.GetSelectedVanityItems();
            foreach (KeyValuePair<string, List<string>> category in HCommon.Config.GetGameConfig().VanityItems)
            {
                IEnumerable<string> items = category.Value.Select(id =>
                    selected.TryGetValue(category.Key, out List<string> ids) && ids.Contains(id) ? $"[{id}]" : id);
                Debug.Log($"{WindowType.Customization} {category.Key}: {string.Join(" ", items)}");
            }
            return Open(WindowType.Customization);
        }

        public void Close()
        {
            Current?.Close();
        }

        private Window Open(WindowType type)
        {
            var window = new GameObject(type.ToString(), typeof(RectTransform)).AddComponent<Window>();
            window.type = type;
            windows.Add(window);
            return window;
        }

        internal void Remove(Window window)
        {
            windows.Remove(window);
        }

        internal void RaiseVanityItemButtonClick(string category, string id)
        {
            OnVanityItemButtonClick?.Invoke(category, id);
        }
    }

    /// <summary>
    /// A framework window and its buttons; each button works only on the windows that have it.
    /// </summary>
    public class Window : MonoBehaviour, IPointerDownHandler
    {
        public WindowType type;

        /// <summary>
        /// A tap on the start window starts play: the window closes, the game is unpaused and the
        /// gameplay starts.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (type == WindowType.Start)
            {
                Close();
                HCommon.Game.RaiseGamePaused(false);
                HCommon.Game.RaiseGameplayStart();
            }
        }

        public void Resume()
        {
            if (type == WindowType.InGamePause)
            {
                Close();
                HCommon.Game.RaiseGamePaused(false);
            }
        }

        public void Continue()
        {
            if (type == WindowType.InGameContinue)
            {
                Close();
                HCommon.Game.RaiseGameContinue();
            }
        }

        public void Restart()
        {
            if (type == WindowType.InGamePause || type == WindowType.InGameContinue || type == WindowType.InGameResult)
            {
                Close();
                HCommon.Game.RaiseGameRestart();
            }
        }

        /// <summary>
        /// Chooses one of the items the customization window lists; returns false, raising nothing,
        /// for an item it does not list.
        /// </summary>
        public bool Select(string category, string id)
        {
            if (type == WindowType.Customization
                && HCommon.Config.GetGameConfig().VanityItems.TryGetValue(category, out List<string> ids) && ids.Contains(id))
            {
                HCommon.Windows.RaiseVanityItemButtonClick(category, id);
                return true;
            }
            return false;
        }

        public void Close()
        {
            HCommon.Windows.Remove(this);
            Destroy(gameObject);
        }
    }
}
