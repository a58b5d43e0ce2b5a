// Stand-in for Unity's UI controls: Selectable, Button, Toggle, ToggleGroup, Slider (no engine here).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        // interactable, and no enclosing CanvasGroup switches interaction off.
        public bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.interactable) return false;
                    if (g.enabled && g.ignoreParentGroups) return true;
                }
            return true;
        }

        public virtual void Select()
        {
            EventSystem es = EventSystem.current;
            if (es != null) es.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        // Host-facing: the player's click.
        public void Press()
        {
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }

        static readonly List<Toggle> live = new List<Toggle>();

        /// <summary>
        /// Nothing here shows or hides graphic as isOn changes, unlike Unity, which fades its
        /// alpha.
        /// </summary>
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                m_Group = value;
                if (m_IsOn && value != null && IsActive()) value.TurnOthersOff(this, true);
            }
        }

        public bool isOn { get => m_IsOn; set => Set(value, true); }
        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        void Set(bool value, bool notify)
        {
            if (m_IsOn == value) return;
            bool grouped = m_Group != null && m_Group.isActiveAndEnabled && IsActive();
            // The last toggle on in a group that forbids switching off stays on.
            if (!value && grouped && !m_Group.allowSwitchOff && !m_Group.AnyOtherOn(this)) return;
            m_IsOn = value;
            if (value && grouped) m_Group.TurnOthersOff(this, notify);
            if (notify) onValueChanged.Invoke(value);
        }

        internal static IEnumerable<Toggle> InGroup(ToggleGroup g)
        {
            live.RemoveAll(t => t == null);
            foreach (Toggle t in live.ToArray())
                if (t.m_Group == g) yield return t;
        }

        void OnEnable() { if (!live.Contains(this)) live.Add(this); }
        void OnDisable() { live.Remove(this); }
    }

    /// <summary>
    /// A group that forbids switching off never turns a toggle on by itself here, unlike Unity,
    /// which switches its first toggle on when none is on.
    /// </summary>
    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;

        public bool AnyTogglesOn() => AnyOtherOn(null);

        public IEnumerable<Toggle> ActiveToggles()
        {
            foreach (Toggle t in Toggle.InGroup(this))
                if (t.isOn) yield return t;
        }

        internal bool AnyOtherOn(Toggle except)
        {
            foreach (Toggle t in ActiveToggles())
                if (t != except) return true;
            return false;
        }

        internal void TurnOthersOff(Toggle on, bool notify)
        {
            foreach (Toggle t in Toggle.InGroup(this))
                if (t != on && t.isOn)
                {
                    if (notify) t.isOn = false; else t.SetIsOnWithoutNotify(false);
                }
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }

        /// <summary>
        /// minValue and maxValue are plain fields here, so changing them never re-clamps value,
        /// unlike Unity, whose setters re-clamp and notify.
        /// </summary>
        public float minValue = 0f;
        public float maxValue = 1f;
        [SerializeField] float m_Value;
        public SliderEvent onValueChanged = new SliderEvent();

        public float value { get => m_Value; set => Set(value, true); }
        public void SetValueWithoutNotify(float value) => Set(value, false);

        void Set(float v, bool notify)
        {
            v = Mathf.Clamp(v, minValue, maxValue);
            if (v == m_Value) return;
            m_Value = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }
}
