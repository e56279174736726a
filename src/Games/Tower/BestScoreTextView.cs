/*
 * Shows the saved best score in a ValueField. The field updates whenever PlayerSaveController
 * raises OnBestScoreChanged.
 */
using UnityEngine;

namespace H.Games.Tower
{
    [RequireComponent(typeof(ValueField))]
    public class BestScoreTextView : MonoBehaviour
    {
        private ValueField valueField;

        void Start()
        {
            valueField = GetComponent<ValueField>();
            valueField.SetValue(Singleton<PlayerSaveController>.GetInstance().GetBestScore());
            Singleton<PlayerSaveController>.GetInstance().OnBestScoreChanged += OnBestScoreChanged;
        }

        /// <summary>
        /// The second argument animates the change; the initial SetValue omits it.
        /// </summary>
        private void OnBestScoreChanged(long bestScore)
        {
            valueField.SetValue(bestScore, true);
        }

        void OnDestroy()
        {
            // This lookup passes false and may return null. In that case there is nothing to
            // unsubscribe from, so it returns early.
            var playerSaveController = Singleton<PlayerSaveController>.GetInstance(false);
            if (playerSaveController == null) return;
            playerSaveController.OnBestScoreChanged -= OnBestScoreChanged;
        }
    }
}
