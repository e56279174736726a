/*
 * Drives the combo panel: a "COMBO X" label plus a bar that drains as the combo timer runs down.
 * It listens to the MoveComboModel for combo updates and endings, and to the GameplayController
 * for losses. A zero X scale marks the panel as collapsed. Each combo update pops the label,
 * refills the bar and grows the panel if it was collapsed. Update then shrinks the bar every frame
 * from the model's remaining combo time. Combo end and game loss both squash the panel back to
 * zero width.
 */
namespace H.Games.Tower
{
	using H.Common;
	using DG.Tweening;
	using UnityEngine;
	using UnityEngine.UI;

	[RequireComponent(typeof(Text))]
	public class MoveComboPanelView : MonoBehaviour
	{
		private MoveComboModel moveComboModel;
		private GameplayController gameplayController;

		[SerializeField]
		private Text text;

		private float barStartingR;
		[SerializeField]
		private float barFullWidth;
		private Transform transform;
		private Transform textTransform;

		private void Start()
		{	
			this.moveComboModel = Singleton<MoveComboModel>.GetInstance();
			this.gameplayController = Singleton<GameplayController>.GetInstance();

			this.gameplayController.GameplayLost += this.OnGameplayLost;
			this.moveComboModel.ComboUpdated += this.OnComboUpdated;
			this.moveComboModel.ComboEnded += this.OnComboEnded;

			this.transform = this.GetComponent<Transform>();
			this.textTransform = this.text.GetComponent<Transform>();

			this.barTransform = this.bar.GetComponent<RectTransform>();

			// Starting at zero width is what lets OnComboUpdated see the panel as collapsed and
			// play its grow-in. Note that this two-argument Vector3 also sets Z to 0.
			this.transform.localScale = new Vector3(0f, 1f);
		}

        private void Update()
        {
            if (this.moveComboModel.currentMoveComboStatus.comboActive)
            {
                // The width is proportional to the time left in the combo. For example, with
                // barFullWidth 400 and 1.5 of 3 seconds left, the width becomes 400 * 1.5 / 3 =
                // 200.
                this.barTransform.sizeDelta = new Vector2(barFullWidth * this.moveComboModel.currentMoveComboStatus.comboTimeLeft / this.moveComboModel.currentMoveComboStatus.maxComboTimeThisTime, this.barTransform.sizeDelta.y);
            }

            // Runs every frame, even with no active combo. The green channel tracks the fill
            // fraction, so the bar shifts from white (1,1,1) toward (1,0,1) as it empties.
            bar.color = new Color(Color.white.r, barTransform.sizeDelta.x/barFullWidth, Color.white.b);
            
        }

        private void OnGameplayLost()
		{
			this.transform.DOKill();
			this.transform.DOScaleX(0f, AnimationConstants.MENU_SHOW_DURATION / 2f).SetEase(Ease.InBack);
		}

		private void OnComboUpdated(MoveComboStatus status)
		{
			this.text.DOKill();
			// Existing tweens are killed first so a new update does not compete with a running
			// collapse or pop.
			this.transform.DOKill();

			this.text.text = "COMBO X" + status.comboModifier;

			// The grow-in plays only from a fully collapsed panel, so back-to-back updates do not
			// restart it.
			if (this.transform.localScale.x == 0f)
				this.transform.DOScale(Vector3.one, 0.26f).SetEase(Ease.OutBack);

			// Two yoyo loops of 0.13s scale the label up to 1.2 and back, giving one 0.26s pulse.
			this.textTransform.DOScale(1.2f, 0.13f).SetEase(Ease.OutFlash).SetLoops(2, LoopType.Yoyo);
			this.text.DOFade(1f, 0.26f).SetEase(Ease.Flash);

            this.barTransform.DOKill();
            // Refills the bar to full width in 0.1s. While the combo is active, Update keeps
            // rewriting the width from the timer.
            this.barTransform.DOSizeDelta(new Vector2(barFullWidth, this.barTransform.sizeDelta.y), 0.1f).SetEase(Ease.OutFlash);
            
		}

		private void OnComboEnded()
		{
			this.transform.DOKill();
			this.transform.DOScaleX(0f, 0.17f).SetEase(Ease.InBack);
			AudioController audioController = Singleton<AudioController>.GetInstance();
			// A combo ending also resets the audio controller's perfect mode.
			audioController.ResetPerfectMode();
		}

		private void OnDestroy()
		{
			// The null checks cover an object destroyed before Start ran, when nothing was
			// subscribed.
			if(this.moveComboModel != null)
			{
				this.moveComboModel.ComboEnded -= this.OnComboEnded;
				this.moveComboModel.ComboUpdated -= this.OnComboUpdated;
			}

			if(this.gameplayController != null)
			{
				this.gameplayController.GameplayLost -= this.OnGameplayLost;
			}
		}

		[SerializeField]
		private Image bar;
		private RectTransform barTransform;
    }
}
