/*
 * Builds dialog content for a level pack from localized name, description and note terms. It has a
 * single Buy button whose label formats the pack cost into a localized template and whose action
 * buys the pack by id. It also keeps the pack's bonus coin count. With one button,
 * GenericDialogView places it on GeneralButton.
 */
using System;
using UnityEngine;

using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Gameplay.Purchases;
using com.fenvito.blackbox.Localization;

namespace com.fenvito.blackbox.Gameplay.UI.Dialogs
{
	public class PurchasePackDialogConfiguration : GenericDialogConfiguration
	{
		public readonly int BonusCoins;
		
		public PurchasePackDialogConfiguration(LevelPackData packData)
		{
			Title = LocalizationManager.Instance.GetString(packData.NameTerm);
			Message = LocalizationManager.Instance.GetString(packData.DescriptionTerm);
			Note = LocalizationManager.Instance.GetString(packData.NoteTerm);
			
			Buttons = new ButtonConfiguration[]
			{
				new ButtonConfiguration
				{
					Label = string.Format(LocalizationManager.Instance.GetString("LevelPack.Common.Buy"), packData.Cost),
					Action = () => { PurchaseManager.Instance.BuyLevelPack(packData.Id); }
				}
			};

			BonusCoins = packData.BonusCoins;
			ConfirmationRequired = false;
		}
	}
}
