/*
 * Places lock overlays over the map boxes of a set of challenges and removes them once the shared
 * requirements handler reports that all permissions are granted. Init creates one overlay per
 * challenge at its box position and subscribes to the handler. The callback destroys the overlays,
 * asks each box for its current status and then unsubscribes, so it runs at most once.
 */
using System.Collections.Generic;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Gameplay.Boxes;
using com.fenvito.blackbox.Gameplay.Levels.Requirements;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Levels
{
    public class LockGroupView : MonoBehaviour
    {
        private LevelRequirementsHandler _requirementsHandler;
        /// <summary>
        /// Holds one entry per challenge id passed to Init, in the same order as _boxes.
        /// </summary>
        private List<GameObject> _lockOverlays = new List<GameObject>();
        private List<Box> _boxes = new List<Box>();
        
        public void Init(GameObject boxLockPrefab, List<int> challengeIds, LevelRequirementsHandler requirementsHandler)
        {
            foreach (var challengeId in challengeIds)
            {
                var box = MonoSingleton<GameApplication>.Instance.Map.GetBox(challengeId);
                _boxes.Add(box);
                
                // The overlay is parented to this view, so destroying the view also destroys any
                // overlays that are still present.
                var go = Instantiate(boxLockPrefab, box.transform.position, Quaternion.identity, transform);
                var boxLock = go.GetComponent<BoxLock>();
                boxLock.RequirementsHandler = requirementsHandler;
                _lockOverlays.Add(go);
            }

            _requirementsHandler = requirementsHandler;
            _requirementsHandler.PermissionRequirementsSatisfied += OnPermissionRequirementSatisfied;
        }

        private void OnPermissionRequirementSatisfied()
        {
            foreach (var lockOverlay in _lockOverlays)
            {
                Destroy(lockOverlay);
            }

            foreach (var box in _boxes)
            {
                box.GetCurrentStatus();
            }

            _requirementsHandler.PermissionRequirementsSatisfied -= OnPermissionRequirementSatisfied;
        }

        /// <summary>
        /// The cached handler outlives this view, so a view destroyed before the permissions are
        /// granted unsubscribes too.
        /// </summary>
        private void OnDestroy()
        {
            // Null when Init was never called.
            if (_requirementsHandler != null)
            {
                _requirementsHandler.PermissionRequirementsSatisfied -= OnPermissionRequirementSatisfied;
            }
        }
    }
}
