/*
 * Reads the executing assembly's version and turns its build and revision numbers into a
 * timestamp, returned as a DateTime or a formatted string.
 */
using UnityEngine;
using System;
using System.Reflection;

[RequireComponent(typeof(UnityEngine.UI.Text))]
public class BuildDate : MonoBehaviour {

    [Tooltip("Date/time format.")]
    public string format = "g";

    // Use this for initialization
    void Start () {
    }

    // Get the DateTime Version of the currently executing .NET Assembly.
    public static Version Version() {
        return Assembly.GetExecutingAssembly().GetName().Version;
    }

    // Get a localised DateTime explaining when the currently executing .NET Assembly was built.
    public static DateTime Date() {
        var version = Version();
        DateTime start = new DateTime(2000, 1, 1, 0, 0, 0);
        // Build counts whole days after the start value and Revision counts two-second steps, so
        // Build 7000 with Revision 21600 adds 7000 days and 43200 seconds, landing at noon.
        var diff = new TimeSpan(version.Build, 0, 0, version.Revision * 2);
        return start.Add(diff);
    }

    // Get the pretty pretty .ToString() of the Date(see above)
    public static string ToString(string format = null) {
        return Date().ToString(format);
    }

}
