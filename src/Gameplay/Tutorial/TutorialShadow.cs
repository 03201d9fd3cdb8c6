using System;
using com.fenvito.blackbox.Gameplay.UI;
using UnityEngine;
using UnityEngine.UI;

namespace com.fenvito.blackbox.Gameplay.Tutorial
{
    /// <summary>
    /// Spotlight overlay: a shader shadow centred on a target plus an invisible overlay that blocks
    /// input everywhere except a hole over the target.
    /// </summary>
    public class TutorialShadow : MonoBehaviour
    {
        private const string TutorialSpotName = "TutorialShadow";
        private const string BlockingOverlayName = "BlockingOverlay";

        private const string SpotMaterialPath = "Materials/Tutorial/TutorialMaterial";

        private static Material _baseMaterial;
        private static Vector2 _worldSize = new Vector2();
        private static float _ratio = 1f;
        /// <summary>
        /// Only one spot is tracked; calling Create again overwrites the reference, so Destroy
        /// removes only the newest one.
        /// </summary>
        private static GameObject _activeTutorialSpot;

        [HideInInspector] public RectTransform TargetTransform;
        private bool _innerBoundsValuable;

        public static void Create(RectTransform target, RectTransform parent, Action callback,
            bool isInnerBoundsValuable = false)
        {
            if (_baseMaterial == null)
            {
                _baseMaterial = Resources.Load<Material>(SpotMaterialPath);
            }

            // 1. Create outer holder (for center point of the shadow and the blocking overlay)
            _activeTutorialSpot = new GameObject() {name = TutorialSpotName};
            RectTransform holder = SetUpHolderRect(_activeTutorialSpot, parent);

            // 2. Create a shadow 
            _activeTutorialSpot.AddComponent<Image>().material = new Material(_baseMaterial);
            TutorialShadow tutorialShadow = _activeTutorialSpot.AddComponent<TutorialShadow>();
            tutorialShadow.TargetTransform = target;
            tutorialShadow._innerBoundsValuable = isInnerBoundsValuable;
            tutorialShadow.RecountPosition();

            // 3. Create blocking overlay
            GameObject blockingOverlay = new GameObject() {name = BlockingOverlayName};
            blockingOverlay.AddComponent<Image>();
            // Alpha 0 keeps the overlay invisible while its Image still catches raycasts and
            // blocks touches.
            blockingOverlay.AddComponent<CanvasGroup>().alpha = 0;
            SetUpHolderRect(blockingOverlay, holder);

            // 4. Create clean hole on the blocking overlay
            var hole = new GameObject("Target");
            hole.transform.SetParent(blockingOverlay.transform, false);
            hole.AddComponent<Image>().raycastTarget = true;
            
            // 5. Add event system for the shadow and specified target
            var dispatcher = hole.AddComponent<TutorialEventDispatcher>();
            dispatcher.SetCallback(callback);

            // 6. Fit the sizes of blockingOverlay target
            RectTransform blockingOverlayTarget = hole.GetComponent<RectTransform>();
            // The hole copies sizeDelta and world position, so it matches the target only when the
            // anchors and scale correspond.
            blockingOverlayTarget.sizeDelta = target.sizeDelta;
            blockingOverlayTarget.position = target.position;
        }

        public static void Destroy()
        {
            if (_activeTutorialSpot != null)
            {
                // The spot's material is its own copy, made in Create.
                Destroy(_activeTutorialSpot.GetComponent<Image>().material);
                Destroy(_activeTutorialSpot);
            }
        }

        // ReSharper disable once SuggestBaseTypeForParameter
        private static RectTransform SetUpHolderRect(GameObject go, Transform parent)
        {
            RectTransform rectTransform = go.GetComponent<RectTransform>();
            if (rectTransform == null)
            {
                rectTransform = go.AddComponent<RectTransform>();
            }

            rectTransform.SetParent(parent);
            rectTransform.anchorMin = new Vector2(0, 0);
            rectTransform.anchorMax = new Vector2(1, 1);
            rectTransform.anchoredPosition = new Vector2(0, 0);
            rectTransform.pivot = new Vector2(0.5f, 0.5f);
            rectTransform.localScale = Vector3.one;
            // Assigning zero vectors to right and up here sets the rotation from these directions.
            rectTransform.right = new Vector3(0, 0);
            rectTransform.up = new Vector3(0, 0);
            rectTransform.sizeDelta = new Vector2(0, 0);

            return rectTransform;
        }

        private void RecountPosition()
        {
            // World size and ratio are static and measured only once, from the first target's
            // root; later screens reuse that measurement.
            if (_worldSize.sqrMagnitude == 0)
            {
                ResetWorldSize(TargetTransform);
            }

            Image image = GetComponent<Image>();

            //Calculate the "target size" - the rectangle which embeds TargetTransform including it's children
            var canvas = TargetTransform.GetComponentInParent<Canvas>();
            Vector3 targetCenter;
            // - global RectTransform values (be ware using child's coordinates in the case of RenderMode.WorldCanvas while using Game viewport as "world dimensions")
            Vector4 targetBounds = DefineTargetBounds(TargetTransform);

            // The centre point of the bounds, e.g. x from 100 to 300 gives 200.
            targetCenter = new Vector3((targetBounds.z - targetBounds.x) / 2 + targetBounds.x,
                (targetBounds.w - targetBounds.y) / 2 + targetBounds.y);

            // - absolute screen-space coordinates according to the world canvas bounds(normalized, from [0, 0] to [1, 1])
            if (canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay)
            {
                //Use the whole screen (error-proof mode in case of real UI tutorial for example)
                targetCenter.x = _ratio * targetCenter.x / _worldSize.x;
                targetCenter.y = targetCenter.y / _worldSize.y;
            }
            else
            {
                // Use the game scene viewport world point
                targetCenter = canvas.worldCamera.WorldToViewportPoint(targetCenter);
                targetCenter.x *= _ratio;
            }

            image.raycastTarget = false;
            
            image.material.SetFloat("_Ratio", _ratio);
            image.material.SetFloat("_U", targetCenter.x);
            image.material.SetFloat("_V", targetCenter.y);
            // targetSize divide by 2 considering the '* 2f' in "material postion => shader center".
            image.material.SetFloat("_D", Mathf.Max(targetBounds.w - targetBounds.y, targetBounds.z - targetBounds.x) /
                                          (2 * _worldSize.y));
        }

        private Vector4 DefineTargetBounds(RectTransform target)
        {
            //Calculate the max bounds for the target 
            Vector4 targetBounds = new Vector4(int.MaxValue, int.MaxValue, int.MinValue, int.MinValue);

            Vector3[] corners = new Vector3[4];
            target.GetWorldCorners(corners);
            targetBounds.x = Mathf.Min(targetBounds.x, corners[0].x);
            targetBounds.y = Mathf.Min(targetBounds.y, corners[0].y);
            targetBounds.z = Mathf.Max(targetBounds.z, corners[2].x);
            targetBounds.w = Mathf.Max(targetBounds.w, corners[2].y);

            if (!_innerBoundsValuable)
            {
                return targetBounds;
            }

            // Iterating a Transform visits only direct children, so deeper descendants do not
            // widen the bounds.
            Transform children = target.GetComponentInChildren<RectTransform>();
            foreach (RectTransform child in children)
            {
                corners = new Vector3[4];
                child.GetWorldCorners(corners);
                targetBounds.x = Mathf.Min(targetBounds.x, corners[0].x);
                targetBounds.y = Mathf.Min(targetBounds.y, corners[0].y);
                targetBounds.z = Mathf.Max(targetBounds.z, corners[2].x);
                targetBounds.w = Mathf.Max(targetBounds.w, corners[2].y);
            }

            return targetBounds;
        }

        private static void ResetWorldSize(RectTransform anchor)
        {
            var corners = new Vector3[4];
            var world = anchor.root.GetComponent<RectTransform>();
            world.GetWorldCorners(corners);
            _worldSize = new Vector2(corners[2].x - corners[0].x, corners[2].y - corners[0].y);
            // Width over height, e.g. 1920x1080 gives about 1.78.
            _ratio = _worldSize.x / _worldSize.y;
        }
    }
}
