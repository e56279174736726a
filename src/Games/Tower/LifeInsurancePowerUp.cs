/*
 * Holds the count of life insurance power-ups. The setter fires LifeInsuranceCountChange with the
 * new value only when it differs, and before storing it, so listeners reading `count` still see
 * the old value.
 */
using UnityEngine.Events;

namespace H.Games.Tower
{
    public class LifeInsurancePowerUp : Singleton<LifeInsurancePowerUp>
    {
        public UnityAction<int> LifeInsuranceCountChange;

        public int mCount = 0;
        public int count
        {
            get
            {
                return mCount;
            }
            set
            {
                if (value != mCount && LifeInsuranceCountChange != null)
                {
                    LifeInsuranceCountChange(value);
                }
                mCount = value;
            }
        }
    }
}
