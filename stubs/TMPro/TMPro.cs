// Stand-in for TextMeshPro: TMP_Text, TextMeshProUGUI, TextMeshPro, TMP_InputField (no engine here).
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] string m_text = "";
        public string text { get => m_text; set => m_text = value; }

        public float alpha
        {
            get => color.a;
            set { Color c = color; c.a = value; color = c; }
        }

        public void SetText(string text) => this.text = text;
        public void SetText(string format, float arg0) => text = Format(format, arg0, 0, 0);
        public void SetText(string format, float arg0, float arg1) => text = Format(format, arg0, arg1, 0);
        public void SetText(string format, float arg0, float arg1, float arg2) => text = Format(format, arg0, arg1, arg2);

        // "{N}" is argument N as written; "{N:D}" is argument N with D decimal places.
        static string Format(string format, float a0, float a1, float a2)
        {
            if (format == null) return null;
            var sb = new StringBuilder();
            int i = 0;
            while (i < format.Length)
            {
                int close = format[i] == '{' ? format.IndexOf('}', i) : -1;
                if (close > i && TryArg(format.Substring(i + 1, close - i - 1), a0, a1, a2, out string s))
                {
                    sb.Append(s);
                    i = close + 1;
                }
                else sb.Append(format[i++]);
            }
            return sb.ToString();
        }

        static bool TryArg(string spec, float a0, float a1, float a2, out string s)
        {
            s = null;
            string[] parts = spec.Split(':');
            if (parts.Length > 2 || !int.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out int n) || n > 2) return false;
            float v = n == 0 ? a0 : n == 1 ? a1 : a2;
            if (parts.Length == 1) { s = v.ToString(CultureInfo.InvariantCulture); return true; }
            if (!int.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out int d)) return false;
            s = v.ToString("F" + d, CultureInfo.InvariantCulture);
            return true;
        }
    }

    public class TextMeshProUGUI : TMP_Text { }

    // A world text draws through a renderer on its object, as in Unity.
    public class TextMeshPro : TMP_Text
    {
        void Awake() { if (GetComponent<Renderer>() == null) gameObject.AddComponent<Renderer>(); }
    }

    public class TMP_InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();

        public string text
        {
            get => m_Text;
            set
            {
                value = value ?? "";
                if (m_Text == value) return;
                m_Text = value;
                onValueChanged.Invoke(value);
            }
        }

        public void ActivateInputField() => Select();

        // Host-facing: the player leaves the field after typing.
        public void DeactivateInputField() => onEndEdit.Invoke(m_Text);
    }
}
