/*
 * Shows the share button only after a loss. On prepare it hides the button, making the image
 * transparent and click-through; on loss it shows the button again. Both states come from
 * GameplayController events subscribed in Start.
 */
namespace H.Games.Tower
{
	using H.Common;
	using UnityEngine;
	using UnityEngine.UI;

	public class ShareButton : MonoBehaviour
	{
		private GameplayController gameplayController;
		private Button button;

		private void Start()
		{
			this.gameplayController = Singleton<GameplayController>.GetInstance();
			this.button = this.GetComponent<Button>();

			this.gameplayController.GameplayLost += this.OnGameplayLost;
			this.gameplayController.GameplayPrepare += this.OnGameplayPrepare;
		}

		/// <summary>
		/// Along with the zero alpha, turning off raycastTarget stops taps from reaching the button
		/// during play.
		/// </summary>
		private void OnGameplayPrepare(bool _continue)
		{
			Color tempColor = this.button.image.color;
			tempColor.a = 0f;
			this.button.image.color = tempColor;
			this.button.image.raycastTarget = false;
		}

		/// <summary>
		/// Restores full alpha and hit testing so the button can be tapped on the results screen.
		/// </summary>
		private void OnGameplayLost()
		{
			Color tempColor = this.button.image.color;
			tempColor.a = 1f;
			this.button.image.color = tempColor;
			this.button.image.raycastTarget = true;
		}

		public void OnClick()
		{
        }

		private void OnDestroy()
		{
			if(this.gameplayController != null)
			{
				this.gameplayController.GameplayLost -= this.OnGameplayLost;
				this.gameplayController.GameplayPrepare -= this.OnGameplayPrepare;
			}
		}
    }
}
