// The game's scene, built in code as the game's scene wires it: the application with its map,
// level loader, screens, dialog system, input block and tutorial. Engine objects that nothing sets
// get blank placeholders.
using System;
using System.Linq;
using System.Reflection;
using com.fenvito.blackbox.Framework.Cameras;
using com.fenvito.blackbox.Gameplay;
using com.fenvito.blackbox.Gameplay.Credits;
using com.fenvito.blackbox.Gameplay.Hints;
using com.fenvito.blackbox.Gameplay.Leaderboard;
using com.fenvito.blackbox.Gameplay.Maps;
using com.fenvito.blackbox.Gameplay.Shop;
using com.fenvito.blackbox.Gameplay.Tutorial;
using com.fenvito.blackbox.Gameplay.UI.Dialogs;
using com.fenvito.blackbox.Localization;
using com.fenvito.blackbox.Utils;
using Framework.Enums;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    internal static partial class GameScene
    {
        private static readonly Vector2 ScreenSize = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);

        public static void Build()
        {
            var camera = Add(null, "Main Camera", typeof(Camera), typeof(Follower));
            camera.tag = "MainCamera";
            Set(camera.GetComponent<Follower>(), "_axis", Axis.X | Axis.Y);
            camera.GetComponent<Camera>().orthographic = true;
            // One world unit a screen pixel, so the canvases' units are pixels too.
            camera.GetComponent<Camera>().orthographicSize = ScreenSize.y / 2f;

            var app = Add(null, "GameApplication", typeof(GameApplication), typeof(LocalizationManager));
            Set(app.GetComponent<LocalizationManager>(), "_useSystemLanguage", true);
            var application = app.GetComponent<GameApplication>();
            Add(null, "InputBlock", typeof(InputBlock));
            Add(null, "GoogleAnalyticsV4", typeof(GoogleAnalyticsV4));

            // The map lies in the world, seen by the main camera that scrolls over it.
            var mapCanvas = WorldCanvas("MapCanvas", camera);
            var map = Add(mapCanvas, "Map", typeof(RectTransform), typeof(Map), typeof(MapTouchResponse), typeof(MapScrollView), typeof(MapControlsBehaviour));
            Stretch(map);
            var content = Object.Instantiate(Resources.Load<GameObject>("Map/MapContent"), map.transform);
            content.name = "MapContent";
            application.Map = map.GetComponent<Map>();
            application.Map.Tree = content.GetComponent<MapTree>();
            var scroll = map.GetComponent<MapScrollView>();
            scroll.Camera = camera.GetComponent<Camera>();
            scroll.SoftBounds = Add(map, "SoftBounds", typeof(RectTransform)).GetComponent<RectTransform>();
            scroll.HardBounds = Add(map, "HardBounds", typeof(RectTransform)).GetComponent<RectTransform>();
            // Soft bounds: every map element with half a screen around it; hard bounds: half a screen more.
            var elements = content.GetComponentsInChildren<MapElement>(true).Select(e => (Vector2)e.transform.position).ToArray();
            var min = new Vector2(elements.Min(p => p.x), elements.Min(p => p.y));
            var max = new Vector2(elements.Max(p => p.x), elements.Max(p => p.y));
            scroll.SoftBounds.position = scroll.HardBounds.position = (min + max) / 2f;
            scroll.SoftBounds.sizeDelta = max - min + ScreenSize;
            scroll.HardBounds.sizeDelta = max - min + ScreenSize * 2f;

            var levelCanvas = CameraCanvas("LevelCanvas", camera);
            var loader = Add(app, "LevelLoader", typeof(LevelLoader)).GetComponent<LevelLoader>();
            application.LevelLoader = loader;
            loader.LevelCanvas = levelCanvas.GetComponent<Canvas>();
            loader.MapCaptureCamera = Add(null, "MapCaptureCamera", typeof(Camera), typeof(CaptureCamera)).GetComponent<CaptureCamera>();
            loader.LevelCaptureCamera = Add(null, "LevelCaptureCamera", typeof(Camera), typeof(CaptureCamera)).GetComponent<CaptureCamera>();
            loader.MapSnapshotHolder = Add(levelCanvas, "MapSnapshotHolder", typeof(RawImage)).GetComponent<RawImage>();
            var group = Add(levelCanvas, "LevelTransitionGroup", typeof(RectTransform), typeof(LevelTransitionGroup)).GetComponent<LevelTransitionGroup>();
            loader.TransitionGroup = group;
            group.TransitionController = Add(group.gameObject, "TransitionController", typeof(RectTransform), typeof(Canvas), typeof(CanvasGroup), typeof(TransitionController)).GetComponent<TransitionController>();
            group.TouchEventsProvider = Add(group.gameObject, "TouchEventsProvider", typeof(RectTransform), typeof(Image), typeof(TouchEventsProvider)).GetComponent<TouchEventsProvider>();
            Set(group.TouchEventsProvider, "_coordinateSpace", levelCanvas.GetComponent<RectTransform>());
            group.TransitionController.TouchEventsProvider = group.TouchEventsProvider;

            var dialogCanvas = CameraCanvas("DialogCanvas", camera);
            var dialogs = dialogCanvas.AddComponent<DialogSystem>();
            dialogs.Container = dialogCanvas.GetComponent<Canvas>();
            dialogs.GenericDialog = Resources.Load<GenericDialog>("Dialogs/Generic");
            dialogs.GoldHintDialog = Resources.Load<GenericDialog>("Dialogs/GoldHint");
            dialogs.PurchasePackDialog = Resources.Load<GenericDialog>("Dialogs/PurchasePack");

            var tutorial = Add(null, "FueTutorialController", typeof(FueTutorialController)).GetComponent<FueTutorialController>();
            // The dialog canvas holds dialogs only: DialogSystem counts its children as open dialogs.
            tutorial.ShadowRoot = Stretch(Add(Canvas("TutorialCanvas"), "TutorialShadowRoot", typeof(RectTransform)));
            tutorial.FirstMapBox = content.GetComponentsInChildren<MapBox>(true).FirstOrDefault(b => b.AssignedChallengeId == 100);

            var screens = Canvas("ScreensCanvas");
            application.HintScreen = HintScreen(screens);
            application.ShopScreen = ShopScreen(screens);
            application.CreditsScreen = CreditsScreen(screens);
            application.LeaderboardScreen = LeaderboardScreen(screens);

            levelCanvas.AddComponent<CanvasScaleReplicator>().ReferenceCanvas = mapCanvas.GetComponent<Canvas>(); // levels size their layout by the reference canvas
            ShopButton(mapCanvas, map);
            MapButtons(mapCanvas, map.GetComponent<MapControlsBehaviour>());
            MapScreenshot(mapCanvas, camera);
            foreach (var root in Runtime.Roots.ToArray())
            {
                Serialization.FillPlaceholders(root);
            }
            foreach (var root in Runtime.Roots.ToArray())
            {
                root.SetActive(true);
            }
            // The game's [RuntimeInitializeOnLoadMethod] methods run once its scene has loaded; the
            // two test screens are builds of their own and run none.
            Runtime.Start();
        }

        /// <summary>The map's buttons to the credits, the leaderboard and Play Games.</summary>
        private static void MapButtons(GameObject mapCanvas, MapControlsBehaviour controls)
        {
            foreach (var (name, listener) in new (string, UnityAction)[] { ("MapCreditsButton", controls.OpenCredits), ("MapLeaderboardButton", controls.OpenLeaderboard), ("MapPlayServicesButton", controls.OpenPlayServices) })
            {
                Add(mapCanvas, name, typeof(RectTransform), typeof(Image), typeof(Button)).GetComponent<Button>().onClick.AddListener(listener);
            }
        }

        /// <summary>A pull-to-close label: "pull" until the pull reaches the soft threshold, then "release".</summary>
        private static PullTextControl PullText(GameObject screen, string name, ScrollRect scrollRect, PullTextType type)
        {
            var label = Add(screen, name, typeof(RectTransform), typeof(Text), typeof(PullTextControl)).GetComponent<PullTextControl>();
            label.ScrollRect = scrollRect;
            label.Type = type;
            label.Offset = 50f;
            label.PullText = label.GetComponent<Text>();
            label.PullTextStrings = new[]
            {
                new PullTextString { ProgressValue = 0f, LocalizationTerm = "PullText.PullToClose" },
                new PullTextString { ProgressValue = 1f, LocalizationTerm = "PullText.ReleaseToClose" },
            };
            return label;
        }

        /// <summary>A screen-space overlay canvas, which the engine sizes to the screen and centres on it.</summary>
        private static GameObject Canvas(string name)
        {
            var canvas = Add(null, name, typeof(RectTransform), typeof(Canvas));
            canvas.GetComponent<RectTransform>().sizeDelta = ScreenSize;
            canvas.transform.position = ScreenSize / 2f;
            return canvas;
        }

        /// <summary>A canvas in the main camera's world, with the camera as its world camera.</summary>
        private static GameObject WorldCanvas(string name, GameObject camera)
        {
            var canvas = Canvas(name);
            canvas.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
            canvas.transform.position = Vector3.zero;
            canvas.GetComponent<Canvas>().worldCamera = camera.GetComponent<Camera>();
            return canvas;
        }

        /// <summary>A world canvas that stays before the main camera, kept on its x and y while the map scrolls it.</summary>
        private static GameObject CameraCanvas(string name, GameObject camera)
        {
            var canvas = WorldCanvas(name, camera);
            var follower = canvas.AddComponent<Follower>();
            follower.SetTarget(camera.transform);
            Set(follower, "_axis", Axis.X | Axis.Y);
            return canvas;
        }

        private static RectTransform Stretch(GameObject gameObject)
        {
            var rect = gameObject.GetComponent<RectTransform>();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
            return rect;
        }

        /// <summary>An object with its components; roots stay inactive until the whole scene is wired.</summary>
        private static GameObject Add(GameObject parent, string name, params Type[] components)
        {
            var gameObject = new GameObject(name);
            if (parent == null)
            {
                gameObject.SetActive(false);
            }
            else
            {
                gameObject.transform.SetParent(parent.transform, false);
            }
            foreach (var type in components)
            {
                gameObject.AddComponent(type);
            }
            return gameObject;
        }

        private static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
