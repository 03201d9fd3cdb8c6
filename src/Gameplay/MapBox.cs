/*
 * Map box that the player taps to open the level of its challenge. It records whether its
 * challenge is complete when it is initialized and each time the map hides. If the map shows again
 * with a changed state, the box refreshes its own view at once and queues itself with the Map for
 * the animated update and camera focus.
 */
using System;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Gameplay.Boxes;
using com.fenvito.blackbox.Gameplay.Maps;
using com.fenvito.blackbox.Utils;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.fenvito.blackbox.Gameplay
{
    [SelectionBase]
    public class MapBox : Box, IPointerDownHandler
    {
        public event Action PointerDown;

        private bool _prevCompletionState;

        public override void Initialize()
        {
            base.Initialize();
         
            _prevCompletionState = IsAssignedChallengeComplete;
        }

        [UsedImplicitly]
        public void LoadLevel()
        {
            // Recorded even for tutorial boxes; Map.Update uses it to choose which changed element
            // gets the camera.
            LastInteractionTime = Time.time;
            
            if (AssignedChallengeId < 0) // TUTORIAL LEVEL
            {
                return;
            }
            
            MonoSingleton<GameApplication>.Instance.LevelLoader.LoadLevelByChallengeId(AssignedChallengeId);
        }

        public override void OnMapBecomeInvisible()
        {
            base.OnMapBecomeInvisible();
            _prevCompletionState = IsAssignedChallengeComplete;
        }

        public override void OnMapBecomeVisible()
        {
            base.OnMapBecomeVisible();
            if (_prevCompletionState != IsAssignedChallengeComplete)
            {
                // base.UpdateView skips the child views; the queued animated update goes through
                // the override, which does refresh them.
                base.UpdateView(MapElementViewUpdateMode.Instant);
                MonoSingleton<GameApplication>.Instance.Map.ProcessElementStatusChange(this);
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            PointerDown.SafeInvoke();
        }

        public override void UpdateView(MapElementViewUpdateMode mode)
        {
            base.UpdateView(mode);
            UpdateChildViews(mode);
        }
    }
}
