/*
 * Exposes the header's Icon image as a public field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.UI.Dialogs
{
	public class DialogHeaderView : MonoBehaviour
    {
        public Image Icon;
    }
}
