using com.fenvito.blackbox.Framework.Events;
using com.fenvito.blackbox.Gameplay.Events;
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.Maps
{
	public class MapShopButton : MonoBehaviour
	{
		public Animator PulseAnimator;

		protected void OnEnable()
		{
			// The pulse stops forever once the shop has been opened and saved. Until then each
			// enable subscribes again, as OnDisable unsubscribes.
			if (Game.DataKeeper.Data.ShopWasOpened)
			{
				StopPulse();
			}
			else
			{
				EventSystem.Subscribe<ShopOpened>(OnShopOpened);
			}
		}

		protected void OnDisable()
		{
			EventSystem.Unsubscribe<ShopOpened>(OnShopOpened);
		}

		public void OnShopOpened(ShopOpened e)
		{
			// Unsubscribes first, so the handler runs once even if the event fires again.
			EventSystem.Unsubscribe<ShopOpened>(OnShopOpened);
			StopPulse();
			Game.DataKeeper.Data.ShopWasOpened = true;
			Game.DataKeeper.Save();
		}

		private void StopPulse()
		{
			PulseAnimator.SetBool("isHidden", true);
		}
	}
}
