/*
 * Lets the player buy and trigger the slow-down power-up. The button counts as enabled only when
 * its cost is affordable at the current use count and the headstart power-up is off. It re-checks
 * this on soft-currency updates and headstart on/off events, and a loss disables it. While the
 * power-up runs, a shade image tracks the time left. Execute charges the player and triggers the
 * power-up, then refreshes the shown price.
 */
namespace H.Games.Tower
{
	using H.Common;
	using UnityEngine;
	using UnityEngine.UI;

	public class SlowPowerUpButton : MonoBehaviour
    {
		private GameplayController gameplayController;
		private Button button;
		private Image buttonImage;
		private bool isEnabled;
		private SlowDownPowerUp slowDownPowerUpController;
		private CurrencyController currencyController;

		[SerializeField]
		private RectTransform shadeTransform;

		[SerializeField]
		private ValueField coinCount;

		[SerializeField()]
		private PowerUpType type;

		[SerializeField]
		private Image shadeImage;

		/// <summary>
		/// The setter only tints the image with the button's normal or disabled colour and leaves
		/// Button.interactable alone. Execute therefore checks IsEnabled itself.
		/// </summary>
		private bool IsEnabled
		{
			get
			{
				return isEnabled;
			}
			set
			{
				this.isEnabled = value;
				this.buttonImage.color = this.isEnabled ? this.button.colors.normalColor : this.button.colors.disabledColor;
			}
		}

		private SlowPowerUpStatus status;
		private HeadstartPowerUp headStartPowerUp;

		void Start()
		{
			this.button = this.GetComponent<Button>();
			this.buttonImage = this.GetComponent<Image>();

			this.gameplayController = Singleton<GameplayController>.GetInstance();
			this.gameplayController.GameplayLost += this.Disable;

			this.slowDownPowerUpController = Singleton<SlowDownPowerUp>.GetInstance();
			this.slowDownPowerUpController.OnPowerUpStarted += this.OnPowerUpStarted;
			this.slowDownPowerUpController.OnPowerUpEnded += this.OnPowerUpEnded;

			// The shade stays invisible until a power-up starts.
			Color tempColor = this.shadeImage.color;
			tempColor.a = 0f;
			this.shadeImage.color = tempColor;

			this.currencyController = Singleton<CurrencyController>.GetInstance();
			// The initial label shows the price at use count 0.
			this.coinCount.SetValue(this.currencyController.GetPowerUpCost(this.type, 0));

			HCommon.Save.GetGameSave<TowerSaveData>();
			HCommon.Shop.OnSoftCurrencyUpdate += this.OnCurrencyCountChanged;

			this.headStartPowerUp = Singleton<HeadstartPowerUp>.GetInstance();
			this.headStartPowerUp.HeadStartPowerUpOff += this.CheckAndSetInteractable;
			this.headStartPowerUp.HeadStartPowerUpOn += this.CheckAndSetInteractable;

			// An initial evaluation is needed because the events only report later changes.
			CheckAndSetInteractable();
		}

		public void Execute()
		{
			// A purchase needs three things: the power-up is not already running, the button is
			// enabled, and the player can afford the cost at the current use count.
			if (!Singleton<SlowDownPowerUp>.GetInstance().IsActive() && this.IsEnabled && this.currencyController.CanBuyPowerup(this.type, this.slowDownPowerUpController.useCount))
			{
				// The charge uses the use count from before Execute. The price is then re-read
				// from whatever use count Execute leaves behind.
				this.currencyController.BuyPowerUp(this.type, this.slowDownPowerUpController.useCount);
				Singleton<SlowDownPowerUp>.GetInstance().Execute();
				this.coinCount.SetValue(this.currencyController.GetPowerUpCost(this.type, this.slowDownPowerUpController.useCount));
			}
			else
			{
				// Any failed condition, including a power-up that is already active, plays the
				// locked sound instead.
				HCommon.Audio.PlaySFX(SFXType.Locked);
			}
		}

		private void OnCurrencyCountChanged(long overall)
		{
			CheckAndSetInteractable();
		}

		private void CheckAndSetInteractable()
		{
			// Both conditions must hold. An active headstart disables the button even when it is
			// affordable.
			if (this.currencyController.CanBuyPowerup(this.type, this.slowDownPowerUpController.useCount) && !this.headStartPowerUp.on)
			{
				this.IsEnabled = true;
			}
			else
			{
				this.IsEnabled = false;
			}
		}

		private void OnPowerUpStarted(SlowPowerUpStatus status)
		{
			// The status is kept so Update can read the remaining time each frame.
			this.status = status;
			Color tempColor = this.shadeImage.color;
			tempColor.a = 0.5f;
			this.shadeImage.color = tempColor;

			// The shade starts full and is drained by Update.
			this.shadeImage.fillAmount = 1f;
		}

		private void Update()
		{
			if (this.status != null && this.status.isActive)
			{
				// For example, 3 of 6 seconds left gives a fill of 0.5.
				this.shadeImage.fillAmount = this.status.timeLeft / this.status.maxTime;
			}
		}

		/// <summary>
		/// Only the alpha is cleared; fillAmount keeps its last value until the next start resets
		/// it to 1.
		/// </summary>
		private void OnPowerUpEnded()
		{
			Color tempColor = this.shadeImage.color;
			tempColor.a = 0f;
			this.shadeImage.color = tempColor;
		}

		private void Disable()
		{
			// This is not permanent: any later currency or headstart event re-evaluates the button
			// through CheckAndSetInteractable.
			this.IsEnabled = false;
		}

		/// <summary>
		/// Set by OnApplicationQuit, which Unity calls before objects are destroyed at shutdown.
		/// </summary>
		private bool isQuitting;

		private void OnApplicationQuit()
		{
			isQuitting = true;
		}

		private void OnDestroy()
		{
			// During shutdown the shop unsubscribe is skipped, so HCommon.Shop is not touched
			// while the application is quitting.
			if (!isQuitting)
				HCommon.Shop.OnSoftCurrencyUpdate -= this.OnCurrencyCountChanged;

			if (this.gameplayController != null)
			{
				this.gameplayController.GameplayLost -= this.Disable;
			}

			if (this.slowDownPowerUpController != null)
			{
				this.slowDownPowerUpController.OnPowerUpStarted -= this.OnPowerUpStarted;
				this.slowDownPowerUpController.OnPowerUpEnded -= this.OnPowerUpEnded;
			}

			if (this.headStartPowerUp != null)
			{
				this.headStartPowerUp.HeadStartPowerUpOff -= this.CheckAndSetInteractable;
				this.headStartPowerUp.HeadStartPowerUpOn -= this.CheckAndSetInteractable;
			}
		}
    }
}
