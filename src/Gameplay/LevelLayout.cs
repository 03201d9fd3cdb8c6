/*
 * Holds the scene transforms that level scripts read, such as Content and Boxes.
 */
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay
{
    public class LevelLayout : MonoBehaviour
    {
        public Transform Content;
        public Transform Transition;
        public Transform Boxes;
    }
}
