/*
 * ScriptableObject singleton tied to the PrefabsMapper resource path, holding references to the
 * MapPath and MapPathLine prefabs.
 */
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Gameplay.Maps;
using com.fenvito.blackbox.Utils;
using com.fenvito.blackbox.Utils.Attributes;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay
{
	[CreateAssetMenu(fileName = "PrefabsMapper")]
	[ResourcePath("PrefabsMapper")]
	public class PrefabsMapper : ScriptableSingleton<PrefabsMapper>
	{
		public MapPath MapPath;
		public MapPathLine MapPathLine;
	}
}
