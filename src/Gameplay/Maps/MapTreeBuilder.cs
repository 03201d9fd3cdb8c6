/*
 * Holds the container transform for map paths on an object that Unity requires to also carry a
 * MapTree component.
 */
using com.fenvito.blackbox.Gameplay.Challenges;
using com.fenvito.blackbox.Framework.Core.DataStructures;
using com.fenvito.blackbox.Gameplay.Boxes;
using com.fenvito.blackbox.Gameplay.Levels;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Maps
{
	[RequireComponent(typeof(MapTree))]
	public class MapTreeBuilder : MonoBehaviour
	{
		public Transform PathsContainer;
	}
}
