/*
 * Adds and removes soft currency through one Change path. Change refuses any result below zero,
 * saves the wallet locally and reports the new balance to listeners.
 */
using System;

namespace H.Common
{
    /// <summary>
    /// The soft currency, kept in the running game's wallet; it never goes below zero.
    /// </summary>
    public class ShopApi
    {
        public event Action<long> OnSoftCurrencyUpdate;

        public bool TryAddSoftCurrency(long amount)
        {
            return Change(amount);
        }

        public bool TryRemoveSoftCurrency(long amount)
        {
            return Change(-amount);
        }

        public long GetSoftCurrency()
        {
            return HCommon.Save.GetGameWallet().GameCurrency;
        }

        private bool Change(long amount)
        {
            PlayerGameWalletSave wallet = HCommon.Save.GetGameWallet();
            // For example, with a balance of 30, TryRemoveSoftCurrency(50) gives -20. That returns
            // false, and nothing is saved or raised.
            if (wallet.GameCurrency + amount < 0)
            {
                return false;
            }
            wallet.GameCurrency += amount;
            HCommon.Save.SaveGame(wallet, true);
            OnSoftCurrencyUpdate?.Invoke(wallet.GameCurrency);
            return true;
        }
    }
}
