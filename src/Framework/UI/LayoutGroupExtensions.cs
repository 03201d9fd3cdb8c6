/*
 * Runs one LayoutGroup's layout pass immediately. Horizontal input and placement come first
 * because vertical sizes can depend on the widths just set.
 */
using UnityEngine.UI;

namespace com.fenvito.blackbox.Framework.UI
{
	public static class LayoutGroupExtensions
	{
		public static void RebuildLayout( this LayoutGroup layoutController )
		{
			layoutController.CalculateLayoutInputHorizontal();
			layoutController.SetLayoutHorizontal();
			layoutController.CalculateLayoutInputVertical();
			layoutController.SetLayoutVertical();
		}
	}
}
