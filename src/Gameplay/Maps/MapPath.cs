/*
 * Draws a path as lines whose look follows the element's status. An animated update to Unlocked
 * fills the lines outward from the path root at CircuitFillSpeed units per second; any other
 * update sets every line at once.
 */
using System.Collections.Generic;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Utils;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Maps
{
	public class MapPath : MapElement
	{
		private const float CircuitFillSpeed = 7f;

		public List<MapPathLine> Lines;

		public override void UpdateView(MapElementViewUpdateMode mode)
		{
			if (mode != MapElementViewUpdateMode.Instant && Status == MapElementStatus.Unlocked)
			{
				foreach (var line in Lines)
				{
					float lineLength = Vector2.Distance(line.MapPoints[0], line.MapPoints[1]);
					this.WaitForSeconds(line.DistanceFromPathRoot / CircuitFillSpeed,
						() => line.UpdateStatus(Status, lineLength / CircuitFillSpeed));
				}
			}
			else
			{
				foreach (var line in Lines)
				{
					line.UpdateStatus(Status);
				}
			}
		}
	}
}
