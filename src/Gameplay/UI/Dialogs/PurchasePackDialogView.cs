/*
 * Adds bonus coins to the generic dialog: one CoinSample copy is placed under CoinsContainer per
 * coin, and BonusContainer is hidden when there are none. Other configuration types get only the
 * base layout.
 */
using UnityEngine;
using UnityEngine.UI;

using com.fenvito.blackbox.Gameplay.Purchases;

namespace com.fenvito.blackbox.Gameplay.UI.Dialogs
{
	public class PurchasePackDialogView : GenericDialogView
	{
		public Transform BonusContainer;
		public Transform CoinsContainer;
		public GameObject CoinSample;
		
		public override void ApplyConfiguration(BasicDialog dialog, GenericDialogConfiguration configuration)
		{
			base.ApplyConfiguration(dialog, configuration);

			var purchaseConfiguration = configuration as PurchasePackDialogConfiguration;

			if (purchaseConfiguration != null)
			{
				if (purchaseConfiguration.BonusCoins > 0)
				{
					for (int i = 0; i < purchaseConfiguration.BonusCoins; i++)
					{
						Instantiate(
							CoinSample, CoinsContainer, false);
					}
				}
				else
				{
					BonusContainer.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Polled every frame, so the buy button turns interactable as soon as PurchaseManager
		/// reports that it is initialized.
		/// </summary>
		private void Update()
		{
			GeneralButton.Button.interactable = PurchaseManager.IsInitialized;
		}
	}
}
