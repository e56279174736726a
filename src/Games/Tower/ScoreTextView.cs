/*
 * Keeps a ValueField in sync with the player's total score. It does this by listening to
 * ProgressionController's PointsAchieved event from Start until destruction.
 */
namespace H.Games.Tower
{
	using UnityEngine;

	[RequireComponent(typeof(ValueField))]
	public class ScoreTextView : MonoBehaviour
	{
		private ValueField valueField;
		private ProgressionController progressionController;

		private void Start()
		{
			this.progressionController = Singleton<ProgressionController>.GetInstance();
			this.valueField = this.GetComponent<ValueField>();

			this.progressionController.PointsAchieved += this.UpdateScore;
		}

		private void UpdateScore(int scoreAchieved, int totalScore, float factor)
		{
			// Only the running total is displayed; the points just scored and the factor are not
			// used here.
			this.valueField.SetValue(totalScore, true);
		}

		private void OnDestroy()
		{
			if(this.progressionController != null)
			{
				this.progressionController.PointsAchieved -= this.UpdateScore;
			}
		}
    }
}
