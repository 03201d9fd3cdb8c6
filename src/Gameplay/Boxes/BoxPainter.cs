/*
 * Tints a box's UI graphics with the color of the level that owns its challenge, falling back to
 * white when there is none. Repaint runs from Awake, and ExecuteInEditMode makes that happen in
 * the editor as well. Paint replaces each element's RGB but keeps its alpha.
 */
using DG.Tweening;
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Gameplay.Challenges;
using com.fenvito.blackbox.Gameplay.Levels;
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.Boxes {
	[RequireComponent(typeof(Box))]
	[ExecuteInEditMode]
	public class BoxPainter : MonoBehaviour {

		//-----------------------------------------------------------------------------
		// Internal Members
		//-----------------------------------------------------------------------------

		private Box _box;
		
		/// <summary>
		/// Elements recolored by Paint, each keeping its own alpha.
		/// </summary>
		[SerializeField]
		private Graphic[] _elementsToPaint;

		//-----------------------------------------------------------------------------
		// Properties
		//-----------------------------------------------------------------------------

		private Box Box { get { return _box != null ? _box : (_box = GetComponent<Box>()); } }

		//-----------------------------------------------------------------------------
		// MonoBehaviour
		//-----------------------------------------------------------------------------

		private void Awake() {
			Repaint();
		}

		//-----------------------------------------------------------------------------
		// Public
		//-----------------------------------------------------------------------------

		public void Repaint() {
			Color c = Color.white;
			int challengeId = Box.AssignedChallengeId;
			// Negative ids mean no challenge is assigned. These, and ids with no owning level,
			// stay white.
			if (challengeId >= 0) {
				LevelConfig level = LevelsStorage.Instance.GetLevelByChallengeId(challengeId);
				if (level != null) {
					c = level.Color;
				}
			}
			Paint(c);
		}
		
		public void Paint(Color color) {
			foreach(Graphic element in _elementsToPaint) {
				// For example, an element with alpha 0.5 painted with opaque red becomes red at
				// alpha 0.5.
				color.a = element.color.a;
				element.color = color;
			}
		}
	}
}
