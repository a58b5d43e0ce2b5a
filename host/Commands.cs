// The player's input as typed commands: press a handler, type, set a control, keys, mouse, wait, show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public static partial class Host
{
    /// <summary>
    /// The game's own assembly. Find looks up type names here first and falls back to the engine
    /// assembly that defines Component.
    /// </summary>
    static readonly Assembly game = typeof(Main).Assembly;

    /// <summary>
    /// Runs one typed line. The first word picks the command, in any letter case, and the remaining
    /// words are its arguments. Any exception is printed as "error: Type: message" and is not
    /// rethrown. That covers a missing argument (IndexOutOfRangeException), an unparsable number
    /// and a handler's own throw. Commands that break out of the switch reach Settle, whether they
    /// succeeded or failed.
    /// </summary>
    public static void Exec(string line)
    {
        var parts = Split(line);
        // An empty or all-blank line does nothing at all, and Settle does not run either.
        if (parts.Count == 0) return;
        var args = parts.Skip(1).ToArray();
        try
        {
            switch (parts[0].ToLowerInvariant())
            {
                // Presses, clicks and control changes first wait for input. They then run at the
                // start of one frame's update, the way a delivered click would.
                case "press": WaitForInput(); InFrame(() => Press(args[0], args.Skip(1).ToArray())); break;
                case "click": WaitForInput(); InFrame(() => Click(args[0])); break;
                case "type": WaitForInput(); InFrame(() => SetControl(args[0], args.Length > 1 ? string.Join(" ", args.Skip(1)) : "")); break;
                case "set": WaitForInput(); InFrame(() => SetControl(args[0], args[1])); break;
                // Key steps its own frame, so it is not wrapped in InFrame.
                case "key": Key(args[0]); break;
                // This only moves the pointer. The game sees the new position at the next frame
                // that some later command steps.
                case "mouse": Input.mousePosition = new Vector3(F(args[0]), F(args[1]), 0); break;
                // wait, show and quit return before Settle. wait has already run the loop for the
                // given seconds, show only reads, and quit only sets the flag.
                case "wait": EngineLoop.RunFor(F(args[0])); return;
                case "blur": EngineLoop.Broadcast("OnApplicationFocus", false); break;
                case "show": Show(); return;
                case "quit": EngineLoop.QuitRequested = true; return;
                default:
                    // Scene-registered commands are tried before the word is reported as unknown.
                    // The word is lowercased first, so their keys must be lowercase to ever match.
                    if (!ExecMore(parts[0].ToLowerInvariant(), args)) Console.WriteLine("unknown command: " + parts[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            // Press calls the handler through reflection, which wraps the handler's exception. The
            // inner exception is printed instead.
            if (e is TargetInvocationException t) e = t.InnerException;
            Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
        }
        // Reached after successful and failed commands alike.
        Settle();
    }

    // Commands and show lines that a scene's file adds (board input, the grid...), registered from its Register method.
    public static readonly Dictionary<string, Action<string[]>> MoreCommands = new Dictionary<string, Action<string[]>>();
    /// <summary>
    /// Run in registration order by ShowMore, after Show's own scene, dialog and player lines.
    /// </summary>
    public static readonly List<Action> ShowHooks = new List<Action>();
    static bool ExecMore(string command, string[] args)
    {
        // Returning false makes Exec print "unknown command".
        if (!MoreCommands.TryGetValue(command, out var run)) return false;
        run(args);
        return true;
    }

    // The player's clicks reach the game during a frame, before its Update, as the event system delivers them.
    public static void InFrame(Action action)
    {
        Exception error = null;
        Action hook = null;
        // The hook removes itself before running, so the action runs exactly once. An exception is
        // captured here and not thrown inside the engine loop.
        hook = () => { EngineLoop.BeforeUpdate -= hook; try { action(); } catch (Exception e) { error = e; } };
        EngineLoop.BeforeUpdate += hook;
        // A single step runs the frame, and the action runs in that frame's BeforeUpdate phase.
        EngineLoop.Step();
        // The exception is rethrown with its original stack, so Exec reports it as if the action
        // had been called directly.
        if (error != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
    }

    /// <summary>
    /// Splits on spaces, and double quotes group words and are dropped. Example: type A.edName "Sam
    /// Lee" gives ["type", "A.edName", "Sam Lee"]. Quotes toggle anywhere, so a"b c"d is the single
    /// word "ab cd". Runs of spaces produce no empty words.
    /// </summary>
    static List<string> Split(string line)
    {
        var list = new List<string>();
        var cur = new System.Text.StringBuilder();
        bool quoted = false;
        foreach (var ch in line)
        {
            if (ch == '"') { quoted = !quoted; continue; }
            if (ch == ' ' && !quoted) { if (cur.Length > 0) { list.Add(cur.ToString()); cur.Clear(); } continue; }
            cur.Append(ch);
        }
        // A quote still open at the end adds its text, even when that text is empty. A closed
        // empty pair "" adds no word.
        if (cur.Length > 0 || quoted) list.Add(cur.ToString());
        return list;
    }

    /// <summary>
    /// Uses the invariant culture, so "0.5" parses on any locale and "0,5" fails.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    // "Type.Member" or "Type@ObjectName.Member": the first live instance of the game's type (on that object).
    public static Component Find(string spec, out string member)
    {
        // The last dot separates the member, so "Ns.Type.Member" keeps "Ns.Type" as the type,
        // which then matches by full name. A spec with no dot makes Substring(0, -1) throw.
        int dot = spec.LastIndexOf('.');
        member = spec.Substring(dot + 1);
        var typeSpec = spec.Substring(0, dot);
        string objectName = null;
        int at = typeSpec.IndexOf('@');
        if (at >= 0) { objectName = typeSpec.Substring(at + 1); typeSpec = typeSpec.Substring(0, at); }
        // Game types match by short or full name, engine types only by short name. If two game
        // types share a short name, the first one listed wins.
        var type = game.GetTypes().FirstOrDefault(t => t.Name == typeSpec || t.FullName == typeSpec)
                   ?? typeof(Component).Assembly.GetTypes().FirstOrDefault(t => t.Name == typeSpec);
        if (type == null) throw new ArgumentException("no type " + typeSpec);
        // FindObjectsOfType returns only components on active objects. The object name must match
        // exactly.
        var found = UnityEngine.Object.FindObjectsOfType(type).Cast<Component>().Where(c => objectName == null || c.gameObject.name == objectName).ToList();
        if (found.Count == 0) throw new ArgumentException("no active " + typeSpec + (objectName != null ? "@" + objectName : "") + " on screen");
        // When several components match, the last one in the engine's returned order is used.
        return found.Last();
    }

    // Calls the public handler that the scene's button would call, with its arguments.
    public static void Press(string spec, params string[] args)
    {
        // The handler is chosen only by name and argument count among public instance methods. If
        // two overloads take the same number of arguments, the first one listed wins.
        var target = Find(spec, out var name);
        var method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length)
                     ?? throw new ArgumentException("no handler " + spec + " taking " + args.Length + " argument(s)");
        // Each typed word is converted to the matching parameter's type in order.
        var values = method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
        method.Invoke(target, values);
    }

    static object Convert(string s, Type t)
    {
        if (t == typeof(string)) return s;
        // Enum names are matched ignoring case, and an unknown name throws.
        if (t.IsEnum) return Enum.Parse(t, s, true);
        // Only "1", "true" in any case, and "on" are true. Every other word is false and never
        // causes an error.
        if (t == typeof(bool)) return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) || s == "on";
        // The word names a component type. ".x" is only a member name that Find requires, so Find
        // just returns that type's live instance.
        if (typeof(Component).IsAssignableFrom(t)) return Find(s + ".x", out _);
        // All other types go through ChangeType with the invariant culture. For example, "3" for
        // an int parameter becomes 3.
        return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    // Presses the Button, or flips the Toggle, on the object of that name.
    // While a dialog is open its backdrop takes the pointer: only the topmost open, active dialog's controls get the click.
    public static void Click(string objectName)
    {
        // Destroyed dialogs fail the d test. The last active entry is taken as the topmost open
        // dialog.
        var top = Dialogs.Modals.LastOrDefault(d => d && d.gameObject.activeInHierarchy);
        // With no dialog open, any object of that name is reachable. Otherwise the object must be
        // the dialog itself or inside it.
        bool Reachable(Component c) => c.gameObject.name == objectName && (top == null || Within(c.transform, top.transform));
        // Toggles are checked before buttons, so a name shared by both picks the toggle.
        var toggle = UnityEngine.Object.FindObjectsOfType<Toggle>().LastOrDefault(Reachable);
        // A toggle that isn't interactable is left unchanged and no error is reported.
        if (toggle != null) { if (toggle.IsInteractable()) toggle.isOn = !toggle.isOn; return; }
        // A missing or unreachable button throws, and the message names the dialog that blocks it.
        var button = UnityEngine.Object.FindObjectsOfType<Button>().LastOrDefault(Reachable)
                     ?? throw new ArgumentException("no active button " + objectName + (top != null ? " in the open dialog " + top.gameObject.name : ""));
        button.Press();
    }

    static bool Within(Transform t, Transform ancestor)
    {
        // A transform counts as within itself.
        for (; t != null; t = t.parent) if (t == ancestor) return true;
        return false;
    }

    // Types into an input field, moves a slider or turns a toggle that a game's field holds.
    public static void SetControl(string spec, string value)
    {
        var owner = Find(spec, out var name);
        // Public and non-public instance fields of the owner's type are searched, so private
        // fields of the game's classes are reachable.
        var field = owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    ?? throw new ArgumentException("no field " + spec);
        // Switches on the field's current value, so a null field falls to the default case and
        // throws.
        switch (field.GetValue(owner))
        {
            case TMP_InputField tmp: tmp.text = value; break;
            // The slider value is parsed with the invariant culture.
            case Slider slider: slider.value = F(value); break;
            // Uses Convert's bool rules, so "on" and "1" turn the toggle on and any other word
            // turns it off.
            case Toggle toggle: toggle.isOn = (bool)Convert(value, typeof(bool)); break;
            default: throw new ArgumentException(spec + " is not an input field, slider or toggle");
        }
    }

    // "Escape", "Return", or held modifiers then a key: "LeftControl+LeftAlt+V".
    public static void Key(string spec)
    {
        // Names are parsed ignoring case. An unknown name throws before any key is pressed.
        // Example: "LeftControl+v" holds LeftControl and V.
        var keys = spec.Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k, true)).ToArray();
        // All keys are held together for one stepped frame and released afterwards. The release is
        // seen in the next frame that a later command steps.
        foreach (var k in keys) Input.SetKey(k, true);
        EngineLoop.Step();
        foreach (var k in keys) Input.SetKey(k, false);
    }

    public static void Show()
    {
        Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        // Lists every modal that is not destroyed, including inactive ones, unlike Click, which
        // only considers active dialogs.
        var open = Dialogs.Modals.Where(d => d).Select(d => d.gameObject.name).ToList();
        Console.WriteLine("dialogs: " + (open.Count > 0 ? string.Join(", ", open) : "none"));
        // The player lines are printed only when Main.main exists.
        if (Main.main)
        {
            var p = Main.main.Player;
            Console.WriteLine("player: " + (p != null ? p.SaveData.Name : "none") + "  players: " + string.Join(", ", Main.main.SaveData.playerList.Select(x => x.SaveData.Name)));
        }
        ShowMore();
        // Prints every text that is non-empty, active, enabled and not faded out, in the order the
        // engine returns them.
        foreach (var text in UnityEngine.Object.FindObjectsOfType<TMP_Text>())
            if (!string.IsNullOrEmpty(text.text) && text.gameObject.activeInHierarchy && text.enabled && Visible(text.transform))
                Console.WriteLine("  [" + text.gameObject.name + "] " + text.text);
    }

    static bool Visible(Transform t)
    {
        // A CanvasGroup with alpha at or below 0.01 on the text or any ancestor hides it. Other
        // CanvasGroup settings are not checked.
        for (; t != null; t = t.parent) { var g = t.GetComponent<CanvasGroup>(); if (g != null && g.alpha <= 0.01f) return false; }
        return true;
    }

    static void ShowMore() { foreach (var hook in ShowHooks) hook(); }
}
