/*
 * Moves a transition UI group between its original scene parent and a level's transition anchor.
 * Touch input stays off from Awake until Inject reparents the group, sets the map snapshot texture
 * and enables touches. Reset resets the transition controller, returns the group to its first
 * parent and turns touch input off again.
 */
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay
{
    public class LevelTransitionGroup : MonoBehaviour
    {
        private Transform _initialParent;

        public TransitionController TransitionController;
        public TouchEventsProvider TouchEventsProvider;

        private void Awake()
        {
            _initialParent = transform.parent;
            TouchEventsProvider.gameObject.SetActive(false);
        }

        public void Inject(LevelLayout level, Texture mapSnapshot)
        {
            // Passing true keeps the group's world position while it changes parent.
            transform.SetParent(level.Transition, true);
            TransitionController.MapSnapshot.texture = mapSnapshot;
            TouchEventsProvider.gameObject.SetActive(true);
        }

        public void Reset()
        {
            TransitionController.Reset();
            transform.SetParent(_initialParent, true);
            TouchEventsProvider.gameObject.SetActive(false);
        }
    }
}
