/*
 * Holds the currently selected GraphicPreset and announces changes. Awake selects the set stored
 * in the player save and subscribes to vanity item clicks. Each click parses the item id, switches
 * to the matching preset, and raises OnVanityItemChanged, which WeatherController listens to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using H.Common;

namespace H.Games.Tower
{
    public class GraphicPresetsProvider : Singleton<GraphicPresetsProvider>
    {
        [SerializeField] private List<GraphicPreset> presets;
        public GraphicPreset preset { get; private set; }
        /// <summary>
        /// Starting the event with an empty handler means Invoke has a target even when nothing
        /// else has subscribed.
        /// </summary>
        public static Action OnVanityItemChanged = () => { };
        private bool isQuitting;


        private void Awake()
        {
            HCommon.Windows.OnVanityItemButtonClick += OnVanityItemClick;
            ChoseSet(PlayerSaveController.GetInstance().GetSelectedSet());
        }

        /// <summary>
        /// Only the numeric id is used, and the category is ignored. Ids that are not numbers are
        /// logged and leave the current set unchanged.
        /// </summary>
        private void OnVanityItemClick(string category, string stringId)
        {
            int id;
            if (Int32.TryParse(stringId, out id))
            {
                ChoseSet(id);
            }
            else
            {
                Debug.LogError($"Wrong vanity itemid: {stringId}");
            }
        }

        private void ChoseSet(int id)
        {
            // Choosing the id that is already active does nothing and raises no event.
            if (preset != null && preset.id == id)
            {
                return;
            }
            foreach (GraphicPreset preset in presets)
            {
                if (preset.id == id)
                {
                    // this.preset refers to the property, because the loop variable has the same
                    // name.
                    this.preset = preset;
                    break;
                }
            }
            // The event is raised even when no preset matched. In that case the previous preset
            // stays selected.
            OnVanityItemChanged.Invoke();
        }

        private void OnApplicationQuit()
        {
            isQuitting = true;
        }

        private void OnDestroy()
        {
            // Unsubscribing is skipped when the object is destroyed during application quit.
            if (!isQuitting)
            {
                HCommon.Windows.OnVanityItemButtonClick -= OnVanityItemClick;
            }
        }
    }
}
