/*
 * Switches UI pointer and navigation input off and on with a counter, so that nested Disable calls
 * need the same number of Enable(true) calls. While input is off, the pointer modules it turned
 * off are remembered so that turning input back on enables exactly those modules again.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class UIDisableInput
{
    /// <summary>
    /// Tracks only what the Enabled property was last set to, not the real disable count.
    /// </summary>
    public static bool _enabled = true;

    static List<PointerInputModule> disabled = new List<PointerInputModule>();
    static int disableCount = 0;

    public static bool Enabled
    {
        get
        {
            return _enabled;
        }
        set
        {
            if (value != _enabled)
            {
                Enable(value);
            }
            _enabled = value;
        }
    }

    public static void Disable()
    {
        // Only the first of any nested Disable calls changes the event system; later calls only
        // raise the count.
        if (disableCount++ == 0)
        {
            UpdateState(false);
        }
    }

    public static void Enable(bool enable)
    {
        if (!enable)
        {
            Disable();
        }
        else if (--disableCount <= 0)
        {
            UpdateState(true);
            if (disableCount < 0)
            {
                UnityEngine.Debug.LogWarning("Warning UIDisableInput.Enable called more than Disable");
                disableCount = 0;
            }
        }
    }

    static void UpdateState(bool enabled)
    {
        // Modules turned off earlier are re-enabled first in both directions, so the list never
        // holds stale entries.
        for (int i = 0; i < disabled.Count; i++)
        {
            if (disabled[i])
            {
                disabled[i].enabled = true;
            }
        }
        disabled.Clear();

        var e = EventSystem.current;
        if (e == null)
        {
            return;
        }


        e.sendNavigationEvents = enabled;

        if (!enabled)
        {
            // Only modules that are currently enabled are turned off and recorded, so modules that
            // were already off stay off later.
            foreach (var mod in e.GetComponents<PointerInputModule>())
            {
                if (mod.enabled)
                {
                    mod.enabled = false;

                    disabled.Add(mod);
                }
            }

            Main.main.StartCoroutine(Main.main.ResetEventSystem(0.01f));
        }
    }

}
