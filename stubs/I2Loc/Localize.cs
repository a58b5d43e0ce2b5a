// Stand-in for I2 Localization's Localize component (no engine here): sets its object's text to its term's translation.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        internal static readonly List<Localize> Live = new List<Localize>();

        public string Term;

        void OnEnable()
        {
            if (!Live.Contains(this)) Live.Add(this);
            OnLocalize();
        }

        void OnDisable()
        {
            Live.Remove(this);
        }

        public void OnLocalize(bool Force = false)
        {
            if (string.IsNullOrEmpty(Term)) return;
            string text = LocalizationManager.GetTranslation(Term);
            // Only TMP_Text or UI Text get the text here; I2 Localization supports more targets.
            TMPro.TMP_Text tmp = GetComponent<TMPro.TMP_Text>();
            if (tmp != null) { tmp.text = text; return; }
            UnityEngine.UI.Text label = GetComponent<UnityEngine.UI.Text>();
            if (label != null) label.text = text;
        }
    }
}
