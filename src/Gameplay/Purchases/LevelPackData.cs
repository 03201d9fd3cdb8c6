/*
 * Serializable description of a purchasable level pack: its store product id, text terms, cost,
 * the coins PurchaseManager adds on purchase, and requirement ids it satisfies.
 */
using com.fenvito.blackbox.Gameplay.Challenges;
using com.fenvito.blackbox.Gameplay.Levels;
using System;
using UnityEngine;
using System.Collections.Generic;
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Utils.Attributes;

namespace com.fenvito.blackbox.Gameplay.Purchases
{
	[Serializable]
	public class LevelPackData
	{
		public int Id;
		public string PurchaseId;
		public string NameTerm;
		public string DescriptionTerm;
		public string NoteTerm;
		public float Cost;
		public int BonusCoins;
		/// <summary>
		/// LevelPacksStorage.GetPacksByRequirements matches against these ids.
		/// </summary>
		[LevelRequirementsId]
		public List<int> FullfillsRequirements;
	}
}
