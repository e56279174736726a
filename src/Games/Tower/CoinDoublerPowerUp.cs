/*
 * Holds the coin doubler power-up flag. Setting `on` to true fires CoinDoublerPowerUpOn every
 * time, even if it was already on. Writing the public mOn directly skips the event.
 */
using UnityEngine;
using UnityEngine.Events;

namespace H.Games.Tower
{
    public class CoinDoublerPowerUp : Singleton<CoinDoublerPowerUp>
    {
        public UnityAction CoinDoublerPowerUpOn;

        public bool mOn = false;
        public bool on
        {
            get
            {
                return mOn;
            }
            set
            {
                mOn = value;
                if (mOn && CoinDoublerPowerUpOn != null)
                {
                    CoinDoublerPowerUpOn();
                }
            }
        }
    }
}
