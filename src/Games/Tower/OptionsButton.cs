/*
 * Opens the settings window when clicked. On gameplay loss it turns its image fully transparent
 * and stops receiving clicks. AnimateHide snaps the button to a serialized target position.
 */
namespace H.Games.Tower
{
	using H.Common;
	using UnityEngine;
	using UnityEngine.UI;

	public class OptionsButton : MonoBehaviour
	{
		private GameplayController gameplayController;
		private Button button;

		[SerializeField]
		private Transform targetPosition;

		private Transform transform;

		private void Start()
		{
			this.gameplayController = Singleton<GameplayController>.GetInstance();
			this.button = this.GetComponent<Button>();

			this.gameplayController.GameplayLost += this.OnGameplayLost;

			this.transform = this.GetComponent<Transform>();
		}

		private void OnGameplayLost()
		{
			Color tempColor = this.button.image.color;
			tempColor.a = 0f;
			this.button.image.color = tempColor;
			// With raycastTarget off, taps pass through the invisible image instead of opening
			// settings.
			this.button.image.raycastTarget = false;
		}

		public void OnClick()
		{
			HCommon.Windows.OpenSettings();
		}

		public void AnimateHide()
		{
			// Moves the button instantly; no tween is involved.
			this.transform.position = targetPosition.position;
		}
	}
}
