/*
 * Moves the game between the map and a level. Loading instantiates a level prefab under
 * LevelCanvas, captures the map through MapCaptureCamera, hides the live map and hands the
 * snapshot and level layout to TransitionGroup. The animated path also flies each level box out
 * from its map box while the snapshot shrinks and the level fades in. Unloading reverses this and
 * destroys the level. _loadedLevel and _loadedLevelBoxes connect a load to the next unload, and
 * InputBlock stays active during each transition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.fenvito.blackbox.Core;
using com.fenvito.blackbox.Framework.Cameras;
using com.fenvito.blackbox.Framework.Core;
using com.fenvito.blackbox.Gameplay.Boxes;
using com.fenvito.blackbox.Gameplay.Challenges;
using com.fenvito.blackbox.Gameplay.Levels;
using com.fenvito.blackbox.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace com.fenvito.blackbox.Gameplay
{
    public class LevelLoader : MonoBehaviour
    {
        /// <summary>
        /// Length in seconds of the scale, fade, move and rotate tweens in both directions.
        /// </summary>
        public const float TransitionTime = 0.5f;

        public CaptureCamera MapCaptureCamera;
        public RawImage MapSnapshotHolder;
        public CaptureCamera LevelCaptureCamera;

        public Canvas LevelCanvas;

        public LevelTransitionGroup TransitionGroup;

        private LevelBase _loadedLevel;
        private List<IngameBox> _loadedLevelBoxes;

        /// <summary>
        /// An unknown name does nothing. The loading routine runs on the GameApplication singleton,
        /// not on this component.
        /// </summary>
        public void LoadLevel(string levelName, bool instantLoading = false)
        {
            var level = ScriptableSingleton<LevelsStorage>.Instance.GetLevel(levelName);
            if (level != null)
            {
                MonoSingleton<GameApplication>.Instance.StartCoroutine(instantLoading ? InstantLevelLoadingRoutine(level) : LevelLoadingRoutine(level));
            }
        }

        public void LoadLevelByChallengeId(int challengeId, bool instantLoading = false)
        {
            var level = ScriptableSingleton<LevelsStorage>.Instance.GetLevelByChallengeId(challengeId);
            if (level != null)
            {
                MonoSingleton<GameApplication>.Instance.StartCoroutine(instantLoading ? InstantLevelLoadingRoutine(level) : LevelLoadingRoutine(level));
            }
            else
            {
                Debug.Log("There is no level that involves challenge: " + ScriptableSingleton<LevelsStorage>.Instance.GetChallenge(challengeId).Name);
            }
        }

        private IEnumerator LevelLoadingRoutine(LevelConfig levelConfig)
        {
            // A config without a prefab is logged and skipped before input is blocked, so nothing
            // has to be undone.
            if (levelConfig.Prefab == null)
            {
                Debug.Log("Can't load level " + levelConfig.Name + " since no level prefab has been attached");
                yield break;
            }

            MonoSingleton<InputBlock>.Instance.Activate(true);

            _loadedLevel = Instantiate(levelConfig.Prefab, LevelCanvas.transform);
            // Hide level and create it near the map box
            _loadedLevel.Layout.Content.GetComponent<CanvasGroup>().alpha = 0;

            _loadedLevelBoxes = _loadedLevel.Layout.Boxes.GetComponentsInChildren<IngameBox>().ToList();
            // Only boxes whose AssignedChallengeId matches one of the level's challenges, and
            // which also have a map box, are moved. Each takes the map box's x, y and rotation but
            // keeps its own z. The map box is hidden, so the level box appears in its place.
            foreach (ChallengeConfig challenge in levelConfig.Challenges)
            {
                var levelBox = _loadedLevelBoxes.Find(b => b.AssignedChallengeId == challenge.Id);
                if (levelBox != null)
                {
                    var mapBox = MonoSingleton<GameApplication>.Instance.Map.GetBox(challenge.Id);
                    if (mapBox != null)
                    {
                        Vector3 position = mapBox.transform.position;
                        position.z = levelBox.transform.position.z;
                        levelBox.transform.SetPositionAndRotation(position, mapBox.transform.rotation);
                        mapBox.GetComponent<CanvasGroup>().alpha = 0;
                    }
                }
            }

            Texture mapSnapshot = null;
            // The live map is hidden only after this capture step has finished, and the snapshot
            // holder then stands in for it.
            yield return MapCaptureCamera.Capture((texture) =>
            {
                mapSnapshot = texture;
            });
            MonoSingleton<GameApplication>.Instance.Map.Show(false);

            MapSnapshotHolder.texture = mapSnapshot;
            MapSnapshotHolder.color = Color.white;
            MapSnapshotHolder.gameObject.SetActive(true);

            // The snapshot shrinks from 1 to 0.85. After a 0.05 second pause, the level content
            // shrinks from 1.1 to 1 and fades in, all over TransitionTime.
            MapSnapshotHolder.transform.localScale = Vector3.one;
            MapSnapshotHolder.transform.DOScale(Vector3.one * 0.85f, TransitionTime);

            yield return new WaitForSeconds(0.05f);
            _loadedLevel.Layout.Content.localScale = Vector3.one * 1.1f;
            _loadedLevel.Layout.Content.transform.DOScale(Vector3.one, TransitionTime);
            _loadedLevel.Layout.Content.GetComponent<CanvasGroup>().DOFade(1, TransitionTime);

            TransitionGroup.Inject(_loadedLevel.Layout, mapSnapshot);
            // Every level box, whether or not it was moved, tweens back to its OriginalPosition
            // and OriginalRotation.
            foreach (var levelBox in _loadedLevelBoxes)
            {
                levelBox.transform.DOMove(levelBox.OriginalPosition, TransitionTime);
                levelBox.transform.DORotateQuaternion(levelBox.OriginalRotation, TransitionTime);
            }

            // Every tween is due by the end of this wait. OnLoadingFinished runs only after input
            // has been unblocked.
            yield return new WaitForSeconds(TransitionTime);

            MapSnapshotHolder.gameObject.SetActive(false);
            MonoSingleton<InputBlock>.Instance.Activate(false);

            _loadedLevel.OnLoadingFinished();
        }

        /// <summary>
        /// Same setup without animation: the content keeps its prefab alpha, the boxes are not
        /// moved, and the snapshot holder is set up but never activated.
        /// </summary>
        private IEnumerator InstantLevelLoadingRoutine(LevelConfig levelConfig)
        {
            if (levelConfig.Prefab == null)
            {
                Debug.Log("Can't load level " + levelConfig.Name + " since no level prefab has been attached");
                yield break;
            }

            MonoSingleton<InputBlock>.Instance.Activate(true);

            _loadedLevel = Instantiate(levelConfig.Prefab, LevelCanvas.transform);

            _loadedLevelBoxes = _loadedLevel.Layout.Boxes.GetComponentsInChildren<IngameBox>().ToList();

            Texture mapSnapshot = null;
            yield return MapCaptureCamera.Capture((texture) =>
            {
                mapSnapshot = texture;
            });
            MonoSingleton<GameApplication>.Instance.Map.Show(false);
            MapSnapshotHolder.texture = mapSnapshot;
            MapSnapshotHolder.color = Color.white;
            MapSnapshotHolder.transform.localScale = Vector3.one;

            TransitionGroup.Inject(_loadedLevel.Layout, mapSnapshot);

            MonoSingleton<InputBlock>.Instance.Activate(false);

            _loadedLevel.OnLoadingFinished();
        }

        public void UnloadCurrentLevel()
        {
            if (_loadedLevel == null)
            {
                return;
            }
            _loadedLevel.OnUnloadingStarted();

            MonoSingleton<InputBlock>.Instance.Activate(true);

            // Each level box that has a map box flies to it while that map box stays hidden; boxes
            // without one shrink to zero. The collected map boxes become visible again only when
            // the wait ends and the live map returns.
            var mapBoxes = new List<Box>();
            foreach (var levelBox in _loadedLevelBoxes)
            {
                var mapBox = MonoSingleton<GameApplication>.Instance.Map.GetBox(levelBox.AssignedChallengeId);
                if (mapBox != null)
                {
                    mapBox.GetComponent<CanvasGroup>().alpha = 0;
                    mapBoxes.Add(mapBox);

                    levelBox.transform.DOMove(mapBox.transform.position, TransitionTime);
                    levelBox.transform.DORotateQuaternion(mapBox.transform.rotation, TransitionTime);
                }
                else
                {
                    levelBox.transform.DOScale(0, TransitionTime);
                }
            }
            _loadedLevel.Layout.Content.GetComponent<CanvasGroup>().DOFade(0, TransitionTime);

            this.WaitForSeconds(TransitionTime, () =>
            {
                foreach (MapBox mapBox in mapBoxes)
                {
                    mapBox.GetComponent<CanvasGroup>().alpha = 1;
                }

                MapSnapshotHolder.gameObject.SetActive(false);
                MonoSingleton<GameApplication>.Instance.Map.Show(true);
                TransitionGroup.Reset();

                // The field is not cleared, but Unity's null check treats a destroyed object as
                // null, so a later UnloadCurrentLevel call returns early.
                Destroy(_loadedLevel.gameObject);

                MonoSingleton<InputBlock>.Instance.Activate(false);
            });
        }
    }
}
