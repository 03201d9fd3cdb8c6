/*
 * Component that holds a box lock prefab reference assigned in the inspector.
 */
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Levels.Requirements
{
    public class LockGroupsBuilder : MonoBehaviour
    {
        public GameObject BoxLockPrefab;
    
        void Start()
        {
        }
    }
}
