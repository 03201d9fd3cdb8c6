// Stand-in for the engine's UI layout (ScrollRect, layout groups, AspectRatioFitter): plain rect maths, nothing drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField] private RectTransform _content;
        [SerializeField] private RectTransform _viewport;
        [SerializeField] private bool _horizontal = true;
        [SerializeField] private bool _vertical = true;
        [SerializeField] private Vector2 _velocity;

        public RectTransform content { get => _content; set => _content = value; }
        public RectTransform viewport { get => _viewport; set => _viewport = value; }
        public bool horizontal { get => _horizontal; set => _horizontal = value; }
        public bool vertical { get => _vertical; set => _vertical = value; }
        public Vector2 velocity { get => _velocity; set => _velocity = value; }

        private RectTransform ViewRect => _viewport != null ? _viewport : (RectTransform)transform;

        /// <summary>0 at the bottom of the content, 1 at its top, as the engine counts it.</summary>
        public float verticalNormalizedPosition
        {
            get
            {
                var corners = new Vector3[4];
                _content.GetWorldCorners(corners);
                float contentMin = ViewRect.InverseTransformPoint(corners[0]).y;
                float contentHeight = ViewRect.InverseTransformPoint(corners[1]).y - contentMin;
                var view = ViewRect.rect;
                if (contentHeight <= view.height)
                {
                    return view.yMin > contentMin ? 1f : 0f;
                }
                return (view.yMin - contentMin) / (contentHeight - view.height);
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData) => _velocity = Vector2.zero;

        /// <summary>Moves the content with the pointer, on the axes that scroll.</summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (_content != null && IsActive())
            {
                // The pointer delta is added as is, with no clamping or elastic pull at the
                // content's edges, which Unity's ScrollRect applies by its movement type.
                var delta = new Vector2(_horizontal ? eventData.delta.x : 0f, _vertical ? eventData.delta.y : 0f);
                _content.anchoredPosition += delta;
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData) { }
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        /// <summary>
        /// Lays the children out at once on enable, whereas Unity's layout group only marks itself
        /// for a later rebuild.
        /// </summary>
        protected override void OnEnable()
        {
            SetLayoutHorizontal();
            SetLayoutVertical();
        }
    }

    /// <summary>Places the active children one after another from the upper left, each keeping its size.</summary>
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] private float _spacing;

        protected void SetChildrenAlongAxis(int axis, bool isVertical)
        {
            bool along = axis == (isVertical ? 1 : 0);
            float offset = 0f;
            foreach (Transform child in transform)
            {
                if (!(child is RectTransform rect) || !child.gameObject.activeSelf)
                {
                    continue;
                }
                var size = rect.rect.size;
                rect.anchorMin = rect.anchorMax = new Vector2(0f, 1f);
                rect.sizeDelta = size;
                var position = rect.anchoredPosition;
                if (axis == 0)
                {
                    position.x = (along ? offset : 0f) + size.x * rect.pivot.x;
                    offset += size.x + _spacing;
                }
                else
                {
                    position.y = -(along ? offset : 0f) - size.y * (1f - rect.pivot.y);
                    offset += size.y + _spacing;
                }
                rect.anchoredPosition = position;
            }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        public override void SetLayoutHorizontal() => SetChildrenAlongAxis(0, false);
        public override void SetLayoutVertical() => SetChildrenAlongAxis(1, false);
    }

    public class AspectRatioFitter : UIBehaviour
    {
        /// <summary>
        /// The ratio is only stored; this stub never resizes the rect, unlike Unity's fitter with
        /// an aspect mode set.
        /// </summary>
        [SerializeField] private float _aspectRatio = 1f;

        public float aspectRatio { get => _aspectRatio; set => _aspectRatio = value; }
    }
}
