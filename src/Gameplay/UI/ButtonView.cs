/*
 * Caches the required sibling Button in Awake so other code can reach it, alongside a Label Text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.UI
{
    [RequireComponent(typeof(Button))]
    public class ButtonView : MonoBehaviour
    {
        [HideInInspector]
        public Button Button;

        public Text Label;
        
        private void Awake()
        {
            Button = GetComponent<Button>();
        }
    }
}
