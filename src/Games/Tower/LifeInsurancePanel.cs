/*
 * Mirrors the LifeInsurancePowerUp count with three LifeView icons. On each
 * LifeInsuranceCountChange, the first count icons are shown and the rest hidden. LifeView only
 * shows an icon whose scale is zero and only hides one that is visible, so repeated calls for an
 * icon already in that state have no effect.
 */
using UnityEngine;

namespace H.Games.Tower
{
    public class LifeInsurancePanel : MonoBehaviour
    {
        LifeInsurancePowerUp powerUpModel;
        [SerializeField]
        LifeView firstLife;
        [SerializeField]
        LifeView secondLife;
        [SerializeField]
        LifeView thirdLife;

        void Start()
        {
            powerUpModel = Singleton<LifeInsurancePowerUp>.GetInstance();
            powerUpModel.LifeInsuranceCountChange += OnCountChange;
        }

        void OnCountChange(int count)
        {
            // For example, a count of 2 shows the first two icons and hides the third. Any value
            // other than 1, 2 or 3, such as 0, a negative number or more than 3, falls to the last
            // branch and hides all three.
            if (count == 3)
            {
                firstLife.AnimateShow();
                secondLife.AnimateShow();
                thirdLife.AnimateShow();
            }
            else if (count == 2)
            {
                firstLife.AnimateShow();
                secondLife.AnimateShow();
                thirdLife.AnimateHide();
            }
            else if (count == 1)
            {
                firstLife.AnimateShow();
                secondLife.AnimateHide();
                thirdLife.AnimateHide();
            }
            else
            {
                firstLife.AnimateHide();
                secondLife.AnimateHide();
                thirdLife.AnimateHide();
            }
        }

        void OnDestroy()
        {
            // Null when Start never ran. In that case no handler was added, so there is nothing to
            // remove.
            if (powerUpModel != null)
            {
                powerUpModel.LifeInsuranceCountChange -= OnCountChange;
            }
        }
    }
}
