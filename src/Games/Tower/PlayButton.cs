/*
 * A button whose click forwards to GameplayController.PrepareGame. AnimateShow clears the image
 * alpha to 0 and turns off its raycast target, so the button stops being clickable.
 */
namespace H.Games.Tower
{
	using H.Common;
	using UnityEngine;
	using UnityEngine.UI;

	[RequireComponent(typeof(Button))]
    public class PlayButton : MonoBehaviour
    {
		private GameplayController gameplayController;

		private Button button;

        private void Awake()
        {
			this.button = this.GetComponent<Button>();
            // Both references are taken in Awake, so they exist before any click or AnimateShow
            // call.
            this.gameplayController = Singleton<GameplayController>.GetInstance();
        }

		public void PlayGame()
		{
			this.gameplayController.PrepareGame();
		}

		public void AnimateShow()
		{
			this.button.image.raycastTarget = false;

			Color tempColor = this.button.image.color;
			tempColor.a = 0f;
			this.button.image.color = tempColor;
		}
    }
}
