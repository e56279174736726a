/*
 * Sells the headstart power-up. At start it shows the price given by CurrencyController for its
 * type. On click it either pays, switches the HeadstartPowerUp singleton on, disables the button
 * and plays the headstart clip, or else plays the locked sound and opens the in-game shop.
 */
using H.Common;
using UnityEngine;
using UnityEngine.UI;

namespace H.Games.Tower
{
    public class HeadstartPowerUpButton : MonoBehaviour
    {
        HeadstartPowerUp powerUpModel;
        CurrencyController currencyController;
        Button button;

        [SerializeField]
        ValueField coinCount;
        [SerializeField]
        PowerUpType type;

        void Start()
        {
            powerUpModel = Singleton<HeadstartPowerUp>.GetInstance();
            button = GetComponent<Button>();

            currencyController = Singleton<CurrencyController>.GetInstance();
            // Shown once. Clicking does not update the price.
            coinCount.SetValue(currencyController.GetPowerUpCost(type));
        }

        public void OnClick()
        {
            if (currencyController.CanBuyPowerup(type))
            {
                currencyController.BuyPowerUp(type);

                powerUpModel.on = true;
                // After one purchase the button stays non-interactable, so this button can't buy
                // the headstart again.
                button.interactable = false;

                Singleton<AudioController>.GetInstance().playHeadstartClip();
            }
            else
            {
                HCommon.Audio.PlaySFX(SFXType.Locked);
                HCommon.Windows.OpenInGameShop();
            }
        }
    }

}
