/*
 * Opens the in-game shop window through HCommon when clicked.
 */
namespace H.Games.Tower
{
	using H.Common;
	using UnityEngine;

	public class ShopButton : MonoBehaviour
	{
		public void OnClick()
		{
			HCommon.Windows.OpenInGameShop();
		}
    }
}
