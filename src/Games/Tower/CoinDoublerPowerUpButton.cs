/*
 * Buys the coin doubler power-up. Start shows its price from CurrencyController. On click, if the
 * player can afford it, it pays, sets the CoinDoublerPowerUp singleton on, disables the button and
 * plays its clip. Otherwise it plays the locked sound and opens the in-game shop.
 */
using H.Common;
using UnityEngine;
using UnityEngine.UI;

namespace H.Games.Tower
{
    public class CoinDoublerPowerUpButton : MonoBehaviour
    {
        CoinDoublerPowerUp powerUpModel;
        CurrencyController currencyController;
        Button button;

        [SerializeField]
        ValueField coinCount;
        [SerializeField]
        PowerUpType type;

        void Start()
        {
            powerUpModel = Singleton<CoinDoublerPowerUp>.GetInstance();
            button = GetComponent<Button>();

            currencyController = Singleton<CurrencyController>.GetInstance();
            // Price is read once here and not refreshed on later clicks.
            coinCount.SetValue(currencyController.GetPowerUpCost(type));
        }

        public void OnClick()
        {
            if (currencyController.CanBuyPowerup(type))
            {
                currencyController.BuyPowerUp(type);
                powerUpModel.on = true;
                // Disabling the button stops this button from buying the doubler a second time.
                button.interactable = false;

                Singleton<AudioController>.GetInstance().PlayCoinDoublerClip();
            }
            else
            {
                HCommon.Audio.PlaySFX(SFXType.Locked);
                HCommon.Windows.OpenInGameShop();
            }
        }
    }
}
