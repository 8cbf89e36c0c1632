// Stand-in for UnityEngine.UI.Selectable, Button, Toggle, ToggleGroup, Slider, ScrollRect and InputField (Unity is the host and is not rebuilt).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        [Flags]
        public enum Mode
        {
            None = 0,
            Automatic = 3
        }

        public Mode mode;

        public static Navigation defaultNavigation
        {
            get { return new Navigation { mode = Mode.Automatic }; }
        }
    }

    public class Selectable : UIBehaviour
    {
        private bool m_Interactable = true;
        public Navigation navigation = Navigation.defaultNavigation;
        public Graphic targetGraphic;

        public virtual bool IsInteractable()
        {
            // Only the component's own flag is read; Unity's Selectable also reports false when an
            // enclosing CanvasGroup does not allow interaction.
            return m_Interactable;
        }
    }

    // A click (ExecuteEvents.pointerClickHandler with the left button) invokes onClick.
    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        private void Press()
        {
            if (IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                Press();
            }
        }
    }

    // Belongs to its group only while enabled; a click flips isOn.
    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();
        private ToggleGroup m_Group;
        private bool m_IsOn;

        [NonSerialized]
        private ToggleGroup registered;

        public ToggleGroup group
        {
            set
            {
                m_Group = value;
                Register();
                if (registered != null && m_IsOn)
                {
                    registered.NotifyToggleOn(this);
                }
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        // A group that does not allow switch-off keeps one toggle on; turning one on turns the others off.
        internal void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
            {
                return;
            }
            m_IsOn = value;
            // The group rule applies here even when the ToggleGroup component is disabled; Unity
            // applies it only when the group is active and enabled. Unlike Unity, graphic is not
            // faded in or out to match isOn.
            if (registered != null && (m_IsOn || (!registered.AnyTogglesOn() && !registered.allowSwitchOff)))
            {
                m_IsOn = true;
                registered.NotifyToggleOn(this, sendCallback);
            }
            if (sendCallback)
            {
                onValueChanged.Invoke(m_IsOn);
            }
        }

        private void Register()
        {
            ToggleGroup target = IsActive() ? m_Group : null;
            if (registered == target)
            {
                return;
            }
            if (registered != null)
            {
                registered.Toggles.Remove(this);
            }
            registered = target;
            if (target != null && !target.Toggles.Contains(this))
            {
                target.Toggles.Add(this);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Register();
            if (registered != null && m_IsOn)
            {
                registered.NotifyToggleOn(this);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Register();
        }

        private void InternalToggle()
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                InternalToggle();
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;

        [NonSerialized]
        private List<Toggle> toggles;

        internal List<Toggle> Toggles
        {
            get { return toggles ??= new List<Toggle>(); }
        }

        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            if (toggle == null || !Toggles.Contains(toggle))
            {
                throw new ArgumentException(string.Format("Toggle {0} is not part of ToggleGroup {1}", toggle, this));
            }
            foreach (Toggle t in Toggles.ToArray())
            {
                if (t != toggle)
                {
                    t.Set(false, sendCallback);
                }
            }
        }

        public bool AnyTogglesOn()
        {
            return Toggles.Exists(t => t.isOn);
        }
    }

    // value is kept within [minValue, maxValue] (rounded with m_WholeNumbers); a change invokes onValueChanged.
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float m_MinValue;
        private float m_MaxValue = 1f;
        private bool m_WholeNumbers;
        private float m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue
        {
            set { m_MinValue = value; Set(m_Value, true); }
        }

        public float maxValue
        {
            set { m_MaxValue = value; Set(m_Value, true); }
        }

        public virtual float value
        {
            get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; }
            set { Set(value, true); }
        }

        public float normalizedValue
        {
            get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value); }
            set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
        }

        private void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers)
            {
                v = Mathf.Round(v);
            }
            if (m_Value == v)
            {
                return;
            }
            m_Value = v;
            if (sendCallback)
            {
                onValueChanged.Invoke(v);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Set(m_Value, false);
        }
    }

    // The normalized positions are worked out from the content's rect inside the viewport's rect.
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        [NonSerialized]
        private Vector2 prevPosition;

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalized(0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalized(1); }
            set { SetNormalized(value, 1); }
        }

        private RectTransform viewRect
        {
            get { return viewport != null ? viewport : transform as RectTransform; }
        }

        private static float Axis(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : v.y;
        }

        private void Bounds(int axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)
        {
            Rect v = viewRect.rect;
            Rect c = content.rect;
            Vector3 a = viewRect.InverseTransformPoint(content.TransformPoint(new Vector3(c.xMin, c.yMin, 0f)));
            Vector3 b = viewRect.InverseTransformPoint(content.TransformPoint(new Vector3(c.xMax, c.yMax, 0f)));
            viewMin = axis == 0 ? v.xMin : v.yMin;
            viewSize = axis == 0 ? v.width : v.height;
            contentMin = Mathf.Min(Axis(a, axis), Axis(b, axis));
            contentSize = Mathf.Abs(Axis(b, axis) - Axis(a, axis));
        }

        private float GetNormalized(int axis)
        {
            if (content == null)
            {
                return 0f;
            }
            Bounds(axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize);
            if (contentSize <= viewSize || Mathf.Approximately(contentSize, viewSize))
            {
                return viewMin > contentMin ? 1f : 0f;
            }
            return (viewMin - contentMin) / (contentSize - viewSize);
        }

        // Moves the content so that value 0 shows its start (left, bottom) and 1 its end (right, top).
        private void SetNormalized(float value, int axis)
        {
            if (content == null)
            {
                return;
            }
            LayoutRebuilder.RebuildAround(content);
            Bounds(axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize);
            float offset = viewMin - value * (contentSize - viewSize) - contentMin;
            if (Mathf.Abs(offset) > 0.01f)
            {
                Vector3 p = content.localPosition;
                content.localPosition = axis == 0 ? new Vector3(p.x + offset, p.y, p.z) : new Vector3(p.x, p.y + offset, p.z);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (content != null)
            {
                prevPosition = content.anchoredPosition;
            }
        }

        protected virtual void LateUpdate()
        {
            if (content == null)
            {
                return;
            }
            Vector2 p = content.anchoredPosition;
            // Only a change of the content's anchoredPosition is reported here; Unity's ScrollRect
            // also reports changes to the view or content bounds, and its LateUpdate applies
            // inertia, elasticity and clamping, which this stub does not.
            if (p != prevPosition)
            {
                prevPosition = p;
                onValueChanged.Invoke(normalizedPosition);
            }
        }
    }

    // Keeps its text and shows it in textComponent; a different text invokes onValueChanged.
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public Text textComponent;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        private string m_Text = string.Empty;

        public string text
        {
            get { return m_Text; }
            set
            {
                // A null becomes empty as in Unity, but otherwise the text is kept exactly as
                // given; Unity's InputField also removes null characters, cuts the text to
                // characterLimit, and strips line breaks on a single-line field.
                string v = value ?? string.Empty;
                if (v == m_Text)
                {
                    return;
                }
                m_Text = v;
                if (textComponent != null)
                {
                    textComponent.text = v;
                }
                onValueChanged.Invoke(v);
            }
        }
    }
}
