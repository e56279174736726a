/*
 * Opens the customization window with the tower game's save data. On AnimateShow, which
 * BottomPanelView broadcasts, it makes its image fully transparent and stops it catching raycasts.
 */
using H.Common;
using UnityEngine;
using UnityEngine.UI;

namespace H.Games.Tower
{
    public class CustomizationButton : MonoBehaviour
    {
        Button button;

        void Awake()
        {
            button = GetComponent<Button>();
        }

        public void OnClick()
        {
            // Fetched on each click, so the window always receives the current TowerSaveData.
            var save = HCommon.Save.GetGameSave<TowerSaveData>();
            HCommon.Windows.OpenCustomization(save);
        }

        public void AnimateShow()
        {
            button.image.raycastTarget = false;
            Color buttonColor = button.image.color;
            buttonColor.a = 0f;
            button.image.color = buttonColor;
        }
    }
}
