/*
 * Restarts by calling MainLoader.LoadScenes on click. AnimateShow makes the button image fully
 * opaque and clickable again.
 */
namespace H.Games.Tower
{
	using H.Common;
	using UnityEngine;
	using UnityEngine.UI;

	[RequireComponent(typeof(Button))]
    public class RestartButton : MonoBehaviour
    {
		private GameplayController gameplayController;
		private Button button;

        private void Awake()
        {
			this.button = this.GetComponent<Button>();
        }

		public void RestartGame()
		{
			MainLoader.LoadScenes();
		}

		public void AnimateShow()
		{
			// Re-enabling the raycast target is what lets the button receive taps again once it is
			// visible.
			this.button.image.raycastTarget = true;

			Color tempColor = this.button.image.color;
			tempColor.a = 1f;
			this.button.image.color = tempColor;
		}
    }
}
