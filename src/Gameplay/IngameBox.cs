/*
 * A box on the level itself that always reports as unlocked and opens the hint screen when
 * pressed. On enable it refreshes its completion, status and view without animation.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Gameplay.Boxes;
using com.fenvito.blackbox.Gameplay.Challenges;
using com.fenvito.blackbox.Gameplay.Data;
using com.fenvito.blackbox.Gameplay.Events;
using com.fenvito.blackbox.Gameplay.Levels;
using com.fenvito.blackbox.Gameplay.Maps;
using com.fenvito.blackbox.Utils;


namespace com.fenvito.blackbox.Gameplay
{
    public class IngameBox : Box, IPointerDownHandler
    {
        public event System.Action PointerDown;

        private void OnEnable()
        {
            UpdateCompletionStatus();
            UpdateStatus();
            UpdateView(MapElementViewUpdateMode.Instant);
        }
        
        public override MapElementStatus GetCurrentStatus()
        {
            return MapElementStatus.Unlocked;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            OpenHintScreen();
        }

        /// <summary>
        /// Stops any running level transition before starting the hint screen coroutine on this
        /// box, so deactivating the box would stop that coroutine.
        /// </summary>
        public void OpenHintScreen()
        {
            Highlight();
            
            PointerDown.SafeInvoke();
            
            GameApplication.Instance.LevelLoader.TransitionGroup.TransitionController.Terminate();
            
            StartCoroutine(Game.HintsManager.ShowHintScreen(this));
        }
    }
}
