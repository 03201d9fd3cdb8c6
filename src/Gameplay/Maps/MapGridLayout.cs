/*
 * Converts between integer grid points and positions on a grid turned 45 degrees about Z, stepping
 * half a cell per index. The rotation matrices are built once as static fields.
 * GetCoordsByPosition inverts GetPointPosition and returns fractional coordinates.
 */
using System.Collections.Generic;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Framework.Core.DataStructures;
using com.fenvito.blackbox.Gameplay.Levels;
using com.fenvito.blackbox.Utils;
using JetBrains.Annotations;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Maps
{
	[ExecuteInEditMode]
	public class MapGridLayout : MonoBehaviour
	{
		public List<Transform> AffectedContainers;
		public float CellSize = 128;

		private static Matrix4x4 _rotation = GetRotationMatrix(45);
		private static Matrix4x4 _invRotation = GetRotationMatrix(-45);

		public Vector3 GetPointPosition(int i, int j)
		{
			// Example: with CellSize 128, point (2, 0) sits at x 128 before rotation and at about
			// (90.5, 90.5) after it.
			var x = i * CellSize / 2f;
			var y = j * CellSize / 2f;

			// With w set to 0 the matrix applies only its rotation part.
			var result = _rotation * new Vector4(x, y, 0f, 0f);

			return result;
		}

		public Vector2 GetCoordsByPosition(Vector3 position)
		{
			var rotatedPosition = _invRotation * position;
			// Nothing is rounded, so the position above maps back to about (2, 0), give or take
			// float error.
			var i = rotatedPosition.x * 2f / CellSize;
			var j = rotatedPosition.y * 2f / CellSize;

			return new Vector2(i, j);
		}

		private static Matrix4x4 GetRotationMatrix(float angle)
		{
			return Matrix4x4.Rotate(Quaternion.Euler(new Vector3(0, 0, angle)));
		}
	}
}
