/*
 * Root of the level map. It indexes every Box under it by challenge and by level, and it shows or
 * hides the map canvas while notifying all map elements. On start it greets a returning player
 * with a gift or welcome-back dialog, then dispatches MapLoadedEvent. Elements whose status
 * changed are queued through ProcessElementStatusChange and animated in the next Update; there,
 * the most recently touched element that has child nodes also gets a one-second camera focus while
 * input is blocked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Framework.Events;
using com.fenvito.blackbox.Gameplay.Boxes;
using com.fenvito.blackbox.Gameplay.Events;
using com.fenvito.blackbox.Gameplay.Levels;
using com.fenvito.blackbox.Gameplay.Maps;
using com.fenvito.blackbox.Gameplay.UI.Dialogs;
using com.fenvito.blackbox.Utils;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay
{
    public class Map : MonoBehaviour
    {
        private Canvas _canvas;
        private MapElement[] _allMapElements;
        /// <summary>
        /// A queue that ProcessElementStatusChange fills and each Update drains.
        /// </summary>
        private List<MapElement> _elementsThatRequireStatusUpdate;

        public MapTree Tree;
        
        /// <summary>
        /// Holds one box per challenge id; a later box with the same id replaces the earlier one.
        /// </summary>
        private readonly Dictionary<int, Box> _challengeBoxes = new Dictionary<int, Box>();
        private readonly Dictionary<int, List<Box>> _levelBoxes = new Dictionary<int, List<Box>>();

        [NonSerialized] public Box[] AllBoxes;
        
        private void Awake()
        {
            _canvas = GetComponentInParent<Canvas>();
            _allMapElements = gameObject.GetComponentsInChildren<MapElement>();
            _elementsThatRequireStatusUpdate = new List<MapElement>();

            AllBoxes = gameObject.GetComponentsInChildren<Box>();

            foreach (var box in AllBoxes)
            {
                _challengeBoxes[box.AssignedChallengeId] = box;
                
                // Every box's challenge must resolve to a level here, because .Id is read straight
                // from the lookup result.
                var levelId = ScriptableSingleton<LevelsStorage>.Instance.GetLevelByChallengeId(box.AssignedChallengeId).Id;

                List<Box> boxes;

                if (!_levelBoxes.TryGetValue(levelId, out boxes))
                {
                    // Capacity 3 is only a starting size; a level with more boxes just grows the
                    // list.
                    boxes = new List<Box>(3);
                    _levelBoxes[levelId] = boxes;
                }
            
                boxes.Add(box);
            }
        }

        private void Start()
        {
            // Only the direct children of the runtime tree root are initialized here.
            foreach (var mapElement in Tree.RuntimeRoot.Children)
            {
                mapElement.Value.Initialize();
            }
            
            Show(true);

            // The returning-player dialogs appear only after the initial tutorial is complete and
            // a previous launch time has been recorded.
            if (Game.DataKeeper.Data.InitialTutorialComplete
                && Game.DataKeeper.Data.LastGameLaunch.IsCaptured())
            {
                var now = MonoSingleton<NtpDate>.Instance.Date;
                var lastLaunch = Game.DataKeeper.Data.LastGameLaunch.Get();
                var timeDiff = now.Subtract(lastLaunch);
                
                // Hours are truncated, so 47.9 hours becomes 47 and shows the welcome-back dialog,
                // while 48 or more shows the gift dialog if the gift has not been taken yet. Once
                // the gift is taken, long absences also get the welcome-back dialog.
                if ((int) timeDiff.TotalHours >= 48 && !Game.DataKeeper.Data.ReturnGiftReceived) // more than 48 hours
                {
                    var dialogConfiguration = DialogConfigurations.LongTimeNoSeeDialog;
                    var dialog = DialogSystem.ShowGenericDialog(dialogConfiguration);
                    // Set after the show call so the lambda can close over the returned dialog.
                    // The button adds one credit, marks the gift received and saves before hiding.
                    dialogConfiguration.Buttons[0].Action = () =>
                    {
                        Game.DataKeeper.Data.Credits.Count++;
                        Game.DataKeeper.Data.ReturnGiftReceived = true;
                        Game.DataKeeper.Save();
                        dialog.Hide();
                    };
                }
                else
                {
                    DialogSystem.ShowGenericDialog(DialogConfigurations.WelcomeBackDialog);
                }
            }
            
            EventSystem.Dispatch(new MapLoadedEvent());
        }

        public Box GetBox(int challengeId)
        {
            Box box;
            // An unknown challenge id gives null rather than throwing.
            _challengeBoxes.TryGetValue(challengeId, out box);
            return box;
        }

        public List<Box> GetBoxes(int levelId)
        {
            // Unlike GetBox, an unknown level id throws KeyNotFoundException.
            return _levelBoxes[levelId];
        }

        public void Show(bool show, bool firstTimeAppearance = false)
        {
            _canvas.enabled = show;

            var methodToCall = show ? new Action<MapElement>(e => e.OnMapBecomeVisible()) : e => e.OnMapBecomeInvisible();
            
            foreach (var mapElement in _allMapElements)
            {
                methodToCall(mapElement);
            }

            // The welcome-home dialog activates the tutorial controller when it is hidden.
            if (firstTimeAppearance)
            {
                var config = DialogConfigurations.WelcomeHomeDialog;
                config.OnHideAction = () => MonoSingleton<Gameplay.Tutorial.FueTutorialController>.Instance.Activate();
                DialogSystem.ShowGenericDialog(config);
            }
        }

        public void ProcessElementStatusChange(MapElement element)
        {
            _elementsThatRequireStatusUpdate.Add(element);
        }

        // Update is called once per frame
        void Update()
        {
            // Updating map elements separately to be able to move the camera more precisely
            if (_elementsThatRequireStatusUpdate.Count > 0)
            {
                // Sorted by most recent LastInteractionTime first, so the element the player just
                // used takes the camera.
                var elements = from element in _elementsThatRequireStatusUpdate
                    orderby element.LastInteractionTime descending
                    select element;
                
                var cameraTargetSet = false;
                
                foreach (var mapElement in elements)
                {
                    // Only the first element that has child nodes gets the camera. A null Node
                    // makes the comparison false, so such elements are updated without it.
                    if (mapElement.Node?.Count > 0 && !cameraTargetSet)
                    {
                        MonoSingleton<InputBlock>.Instance.Activate(true);
                        
                        var follower = Camera.main.GetComponent<Utils.Follower>();
                        follower.SetTarget(mapElement.transform);
                        follower.enabled = true;
                        
                        mapElement.UpdateView(MapElementViewUpdateMode.AnimationSequenceInitiator);

                        this.WaitForSeconds(1f, () =>
                        {
                            follower.SetTarget(null);
                            follower.enabled = false;
                            MonoSingleton<InputBlock>.Instance.Activate(false);
                        });
                        
                        cameraTargetSet = true;
                    }
                    else
                    {
                        mapElement.UpdateView(MapElementViewUpdateMode.AnimationSequenceInitiator);
                    }
                }

                _elementsThatRequireStatusUpdate.Clear();
            }
        }
    }
}
