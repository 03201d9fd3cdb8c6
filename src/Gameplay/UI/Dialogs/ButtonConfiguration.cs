/*
 * Data for one dialog button: its label, an optional Action, a postponed-invocation flag and a
 * color.
 */
using System;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.UI.Dialogs
{
	public class ButtonConfiguration
    {
        public static readonly Color DefaultColor = new Color(0, 0, 0, 0);

        public string Label;
        public Action Action;
        public bool PostponedActionInvocation;
        public Color Color = DefaultColor;

        /// <summary>
        /// True for any color other than DefaultColor, which is (0, 0, 0, 0).
        /// </summary>
        public bool IsColorized()
        {
            return Color != DefaultColor;
        }
    }
}
