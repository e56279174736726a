/*
 * Plays the shared button click sound on pointer down, before any click fires, for the Button on
 * the same GameObject, and only while that button is interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace H.Games.Tower
{
    public class PlayUIButtonClickAudio : MonoBehaviour, IPointerDownHandler
    {
        private AudioController audioController;
        private Button button;

        void Awake()
        {
            audioController = Singleton<AudioController>.GetInstance(true);
            button = GetComponent<Button>();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (button.interactable)
            {
                audioController.PlayButtonClick();
            }
        }
    }
}
