/*
 * Animates the power-up panel in and out with the gameplay lifecycle. It starts at zero scale.
 * Prepare and unpause reset it to a thin sliver, then grow the height first and the width after.
 * Loss and pause shrink the width to 0.2 and then collapse the height to 0. Every handler kills
 * running tweens first, so a later event always overrides an earlier animation still in progress.
 */
namespace H.Games.Tower
{
	using DG.Tweening;
	using UnityEngine;

	public class PowerUpPanelView : MonoBehaviour
	{
		private GameplayController gameplayController;


		private Transform transform;

		private void Start()
		{
			this.gameplayController = Singleton<GameplayController>.GetInstance();

			this.gameplayController.GameplayLost += this.OnGameplayLost;
			this.gameplayController.GameplayPrepare += this.OnGameplayPrepare;
			this.gameplayController.GamePaused += this.OnGameplayPaused;
			this.gameplayController.GameUnpaused += this.OnGameplayUnpaused;

			this.transform = this.GetComponent<Transform>();
			// Starts hidden until a prepare event shows it.
			this.transform.localScale = Vector3.zero;
		}

		private void OnGameplayPrepare(bool _continue)
		{
			this.transform.DOKill();
			// Resetting to a 0.2-wide, zero-height sliver makes the grow-in start from the same
			// shape whatever state the panel was in.
			this.transform.localScale = new Vector3(0.2f, 0f);
			// With D = GAMEPLAY_PREPARE_DURATION, the height grows from D/2 to 3D/4 and the width
			// from 3D/4 to 1.1D. For D = 1, that is 0.5–0.75s and 0.75–1.1s.
			this.transform.DOScaleY(1f, AnimationConstants.GAMEPLAY_PREPARE_DURATION / 4f).SetEase(Ease.OutBack).SetDelay(AnimationConstants.GAMEPLAY_PREPARE_DURATION / 2f);
			this.transform.DOScaleX(1f, AnimationConstants.GAMEPLAY_PREPARE_DURATION * 0.7f/2f).SetEase(Ease.OutBack).SetDelay(AnimationConstants.GAMEPLAY_PREPARE_DURATION * 3f/4f);
		}

		private void OnGameplayLost()
		{
			this.transform.DOKill();
			// With M = MENU_SHOW_DURATION, the width narrows over 0.7M while the height collapses
			// from M/2 to M. The two shrinks overlap, and all finish by M.
			this.transform.DOScaleX(0.2f, AnimationConstants.MENU_SHOW_DURATION * 0.7f).SetEase(Ease.InBack);
			this.transform.DOScaleY(0f, AnimationConstants.MENU_SHOW_DURATION / 2f).SetEase(Ease.InBack).SetDelay(AnimationConstants.MENU_SHOW_DURATION/2f);
		}

		private void OnGameplayPaused()
		{
			this.transform.DOKill();
			this.transform.DOScaleX(0.2f, AnimationConstants.MENU_SHOW_DURATION * 0.7f).SetEase(Ease.InBack);
			// The pause hide uses exactly the same shape and timings as the loss hide.
			this.transform.DOScaleY(0f, AnimationConstants.MENU_SHOW_DURATION / 2f).SetEase(Ease.InBack).SetDelay(AnimationConstants.MENU_SHOW_DURATION / 2f);
		}

		private void OnGameplayUnpaused()
		{
			this.transform.DOKill();
			this.transform.localScale = new Vector3(0.2f, 0f);
			// Same grow-in as the prepare animation, but timed from MENU_HIDE_DURATION.
			this.transform.DOScaleY(1f, AnimationConstants.MENU_HIDE_DURATION / 4f).SetEase(Ease.OutBack).SetDelay(AnimationConstants.MENU_HIDE_DURATION / 2f);
			this.transform.DOScaleX(1f, AnimationConstants.MENU_HIDE_DURATION * 0.7f / 2f).SetEase(Ease.OutBack).SetDelay(AnimationConstants.MENU_HIDE_DURATION * 3f / 4f);
		}

		private void OnDestroy()
		{
			if(this.gameplayController != null)
			{
				this.gameplayController.GameplayLost -= this.OnGameplayLost;
				this.gameplayController.GameplayPrepare -= this.OnGameplayPrepare;
				this.gameplayController.GamePaused -= this.OnGameplayPaused;
				this.gameplayController.GameUnpaused -= this.OnGameplayUnpaused;
			}
		}
    }
}
