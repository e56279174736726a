/*
 * Sells life insurance up to three times, and the price depends on how many have already been
 * bought. The count lives on the LifeInsurancePowerUp singleton, and the label always shows the
 * price for the next purchase.
 */
using H.Common;
using UnityEngine;
using UnityEngine.UI;

namespace H.Games.Tower
{
    public class LifeInsuranceButton : MonoBehaviour
    {
        LifeInsurancePowerUp lifeInsurancePowerUp;
        CurrencyController currencyController;
        Button button;

        [SerializeField]
        ValueField coinCount;
        [SerializeField]
        PowerUpType type;

        void Start()
        {
            lifeInsurancePowerUp = Singleton<LifeInsurancePowerUp>.GetInstance();
            button = GetComponent<Button>();

            currencyController = Singleton<CurrencyController>.GetInstance();
            // The first label uses the overload without a count, while later updates pass
            // lifeInsurancePowerUp.count.
            coinCount.SetValue(currencyController.GetPowerUpCost(type));
        }

        public void OnClick()
        {
            if (currencyController.CanBuyPowerup(type, lifeInsurancePowerUp.count))
            {
                // Even when the count-aware check passes, nothing is bought once three are held.
                if (lifeInsurancePowerUp.count < 3)
                {
                    currencyController.BuyPowerUp(type, lifeInsurancePowerUp.count);
                    lifeInsurancePowerUp.count++;
                    // The label is updated after the increment, so it shows the next purchase's
                    // price. For example, buying at count 2 charges the count-2 price, raises the
                    // count to 3, disables the button and displays the cost for count 3.
                    coinCount.SetValue(currencyController.GetPowerUpCost(type, lifeInsurancePowerUp.count));

                    if (lifeInsurancePowerUp.count >= 3)
                    {
                        button.interactable = false;
                    }

                    Singleton<AudioController>.GetInstance().playLifeInsuranceClip();
                }
            }
            else if (!currencyController.CanBuyPowerup(type) && lifeInsurancePowerUp.count < 3)
            {
                // Reached only when the base CanBuyPowerup(type) check also fails and fewer than
                // three are held. At three, an unaffordable click does nothing.
                HCommon.Audio.PlaySFX(SFXType.Locked);
                HCommon.Windows.OpenInGameShop();
            }
        }
    }
}
