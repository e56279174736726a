/*
 * Handles an undo button that charges coins for each use, with a price that can change from use to
 * use. The enabled state is recomputed whenever a segment spawns, soft currency changes or the
 * headstart power-up toggles, and losing the game turns it off. Execute checks affordability
 * again, buys at the current use index, undoes the move, then advances the index and updates the
 * price label. The enabled state only recolours the image and does not block clicks, so a press
 * while disabled plays the locked sound instead.
 */
using UnityEngine;
using UnityEngine.UI;
using H.Common;

/*
UndoButton class. 
 * 
This is a view of the UNDO button. This class is responsible for returning the player back and removing the coins for that.
*/
namespace H.Games.Tower
{
	/// <summary>
	/// UndoButton class. 
	/// This is a view of the UNDO button. This class is responsible for returning the player back and removing the coins for that.
	/// </summary>
	[RequireComponent(typeof(Button))]
	[RequireComponent(typeof(Image))]
	public class UndoButton : MonoBehaviour
	{
		#region Public Members
		#endregion Public Members



		#region Private Members

		GameplayController gameplayController;

		Button button;
		Image buttonImage;

		bool isEnabled;

		/// <summary>
		/// The setter copies the button's normal or disabled colour onto the image. It does not
		/// change Button.interactable.
		/// </summary>
		bool IsEnabled
		{
			get { return isEnabled; }
			set
			{
				isEnabled = value;
				buttonImage.color = isEnabled ? button.colors.normalColor : button.colors.disabledColor;
			}
		}

		CurrencyController currencyController;
		SegmentSpawner segmentSpawner;
		[SerializeField]
		ValueField coinCount;
		[SerializeField]
		PowerUpType type;
		/// <summary>
		/// This is the zero-based index of the next use. It is passed to the cost and affordability
		/// calls, so each use can be priced differently.
		/// </summary>
		int useCount;

		HeadstartPowerUp headStartPowerUp;
		#endregion Private Members



		#region MonoBehaviour

		void Start()
        {
			button = GetComponent<Button>();
			buttonImage = GetComponent<Image>();
			gameplayController = GameplayController.GetInstance();

			gameplayController.GameplayLost += Disable;

			segmentSpawner = SegmentSpawner.GetInstance();
			currencyController = CurrencyController.GetInstance();

			// The label starts with the price of the first use, index 0.
			coinCount.SetValue(currencyController.GetPowerUpCost(type, 0));

			HCommon.Save.GetGameSave<TowerSaveData>();
			HCommon.Shop.OnSoftCurrencyUpdate += OnCurrencyCountChanged;

			segmentSpawner.OnSegmentSpawned += OnSegmentSpawned;
			headStartPowerUp = HeadstartPowerUp.GetInstance();

			headStartPowerUp.HeadStartPowerUpOff += CheckAndSetInteractable;
			headStartPowerUp.HeadStartPowerUpOn += CheckAndSetInteractable;
			// Sets the initial state, since no event may fire before the first interaction.
			CheckAndSetInteractable();
		}
		#endregion MonoBehaviour



		#region Private Methods

		void OnSegmentSpawned(int count)
        {
			CheckAndSetInteractable();
		}
		void CheckAndSetInteractable()
        {
			// All three must hold: an undoable move exists, the next use is affordable, and
			// headstart is not active.
			if (gameplayController.CanUndoPlayerMove() && 
				currencyController.CanBuyPowerup(type, useCount)&&
				!headStartPowerUp.on)
            {
				IsEnabled = true;
			}
            else
            {
				IsEnabled = false;
			}
		}

		void OnCurrencyCountChanged(long overall)
        {
			CheckAndSetInteractable();
		}

		public void Execute()
		{
            // On the first press, useCount is 0, so index 0 is bought and the move undone.
            // useCount then becomes 1 and the label shows the cost for index 1.
            if (IsEnabled && currencyController.CanBuyPowerup(type,useCount))
			{
				currencyController.BuyPowerUp(type, useCount);

				GameplayController.GetInstance().UndoPlayerMove();
				
				useCount++;

				coinCount.SetValue(currencyController.GetPowerUpCost(type, useCount));
				CheckAndSetInteractable();
			}
            else
            {
				HCommon.Audio.PlaySFX(SFXType.Locked);
            }
		}

		/// <summary>
		/// This only clears the state, so a later segment spawn, currency change or headstart
		/// toggle recomputes it and may enable the button again.
		/// </summary>
		void Disable()
        {
			IsEnabled = false;
        }
		bool isQuitting;
		void OnApplicationQuit()
        {
			isQuitting = true;
        }
		/// <summary>
		/// On application quit, OnApplicationQuit runs before OnDestroy, so the shop unsubscription
		/// is skipped while quitting. The other handlers are removed behind null checks, which also
		/// cover destruction before Start ran.
		/// </summary>
		void OnDestroy()
        {
			if (!isQuitting)
			{
				HCommon.Shop.OnSoftCurrencyUpdate -= OnCurrencyCountChanged;
			}
			if(gameplayController != null)
			{
				gameplayController.GameplayLost -= Disable;
			}

			if(segmentSpawner != null)
			{
				segmentSpawner.OnSegmentSpawned -= OnSegmentSpawned;
			}

			if(headStartPowerUp != null)
            {
				headStartPowerUp.HeadStartPowerUpOff -= CheckAndSetInteractable;
				headStartPowerUp.HeadStartPowerUpOn -= CheckAndSetInteractable;
			}
		}
		#endregion Private Methods
	}
}
