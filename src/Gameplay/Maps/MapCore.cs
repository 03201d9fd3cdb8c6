/*
 * Root of the map tree: enabling it initializes itself and every descendant.
 */
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Framework.Core.DataStructures;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Maps
{
	public class MapCore : MapElement
	{
		private void OnEnable()
		{
			Initialize();
		}
	}
}
