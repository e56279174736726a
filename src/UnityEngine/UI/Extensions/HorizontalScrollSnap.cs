/*
 * Declares a page-based scroll snapping contract and whether navigation runs automatically or
 * manually.
 */
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    interface IScrollSnap
    {
        void ChangePage(int page);

        void SetLerp(bool value);

        int CurrentPage();
        void StartScreenChange();
    }

    public enum NavigationMode
    {
        Auto,
        Manual
    }
}
