/*
 * Shows up to three flag icons for the perfect-flag count carried by
 * ProgressionController.FlagAchieved. With a count of 0 or less, the panel's CanvasGroup fades out
 * and every flag hides. With a count n of 1 or more, the panel fades in, the first n flags show
 * and the rest hide. For example, a count of 2 shows the first and second flags and calls
 * AnimateHide(false) on the third.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace H.Games.Tower
{
    public class FlagComboPanelView : MonoBehaviour
    {
        [SerializeField]
        UIFlagAnimator firstFlag;
        [SerializeField]
        UIFlagAnimator secondFlag;
        [SerializeField]
        UIFlagAnimator thirdFlag;

        /// <summary>
        /// Set on the first positive count. From then on, the AnimateHide(true) calls for the
        /// second and third flags are skipped.
        /// </summary>
        bool initialized;

        Image image;
        CanvasGroup canvasGroup;

        ProgressionController progressionController;

        void Start()
        {
            progressionController = Singleton<ProgressionController>.GetInstance();
            progressionController.FlagAchieved += OnFlagAchieved;

            image = GetComponent<Image>();
            canvasGroup = GetComponent<CanvasGroup>();

            // Only the Image alpha is zeroed here. After this, the panel's visibility is driven by
            // canvasGroup fades.
            Color startingColor = image.color;
            startingColor.a = 0f;
            image.color = startingColor;
        }

        void OnFlagAchieved(FlagComboStatus status)
        {
            // Together with the next check, this splits at 1: zero and negative counts fade out,
            // and any positive count fades in.
            if (status.perfectFlagCount <= 0)
            {
                canvasGroup.DOFade(0f, 0.5f);
            }
            if (status.perfectFlagCount >= 1)
            {
                canvasGroup.DOFade(1f, 0.5f);

                // Initialize flags once instead of trying to hide every time
                if (!initialized)
                {
                    initialized = true;
                    // Runs before the show calls below, so for a first count of 2 or 3 the later
                    // AnimateShow still follows this hide.
                    secondFlag.AnimateHide(true);
                    thirdFlag.AnimateHide(true);
                }

                firstFlag.AnimateShow();
            }
            else
            {
                firstFlag.AnimateHide(false);
            }

            // The higher flags use plain thresholds, so a count above 3 shows all three flags.
            if (status.perfectFlagCount >= 2)
            {
                secondFlag.AnimateShow();
            }
            else
            {
                secondFlag.AnimateHide(false);
            }

            if (status.perfectFlagCount >= 3)
            {
                thirdFlag.AnimateShow();
            }
            else
            {
                thirdFlag.AnimateHide(false);
            }
        }

        void OnDestroy()
        {
            if (progressionController != null)
            {
                progressionController.FlagAchieved -= OnFlagAchieved;
            }
        }
    }
}
