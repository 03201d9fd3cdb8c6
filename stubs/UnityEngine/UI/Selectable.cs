// Stand-in for the engine's UI controls (Selectable, Button, Dropdown): state and events, nothing drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool _interactable = true;
        [SerializeField] private Graphic _targetGraphic;

        public bool interactable { get => _interactable; set => _interactable = value; }

        /// <summary>The target graphic; a scene's control always has its Image, so a blank one is given one when asked.</summary>
        public Image image
        {
            get
            {
                if (_targetGraphic == null)
                {
                    // Unity's getter only returns targetGraphic cast to Image; this one also looks
                    // up or adds a component.
                    _targetGraphic = GetComponent<Graphic>() ?? gameObject.AddComponent<Image>();
                }
                return _targetGraphic as Image;
            }
        }

        public virtual bool IsInteractable()
        {
            // Only the control's own flag counts; Unity also gives false when a parent CanvasGroup
            // blocks interaction.
            return _interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => _onClick; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                _onClick.Invoke();
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string _text;

            public OptionData() { }
            public OptionData(string text) => _text = text;
            public string text { get => _text; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] private List<OptionData> _options = new List<OptionData>();
        [SerializeField] private int _value;
        [SerializeField] private DropdownEvent _onValueChanged = new DropdownEvent();

        public List<OptionData> options { get => _options; }
        public DropdownEvent onValueChanged { get => _onValueChanged; }

        public int value
        {
            get => _value;
            set
            {
                value = Mathf.Clamp(value, 0, Math.Max(0, _options.Count - 1));
                if (_value != value)
                {
                    _value = value;
                    _onValueChanged.Invoke(value);
                }
            }
        }

        public void ClearOptions()
        {
            _options.Clear();
            _value = 0;
        }

        public void AddOptions(List<string> options) => options.ForEach(o => _options.Add(new OptionData(o)));
        /// <summary>
        /// Empty here; Unity's version updates the caption text and image.
        /// </summary>
        public void RefreshShownValue() { }
    }
}
