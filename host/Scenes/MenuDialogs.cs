// Main's game mode and difficulty dialogs (publisher scene, under Main's canvas) and the Options prefab.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Implements the partial method declared in Scenes.cs, which MainDialogs calls while the
    /// publisher scene builds Main.
    /// </summary>
    static partial void MainDialogsMore(Main main, Transform canvas)
    {
        main.formGameMode = Build.Dialog("formGameMode", canvas);
        var mode = main.formGameMode.gameObject.AddComponent<interfaceGameMode>();
        // Each GameMode value gets a button named "bt" plus the value's name without its first two
        // characters. A name shorter than two characters would throw. The foreach variable is
        // fresh on each pass, so every lambda sets its own mode.
        foreach (GameMode m in Enum.GetValues(typeof(GameMode)))
            Build.Button("bt" + m.ToString().Substring(2), mode.transform, () => mode.SetGameMode(m));

        main.formDifficulty = Build.Dialog("formDifficulty", canvas);
        var difficulty = main.formDifficulty.gameObject.AddComponent<interfaceGameMode>();
        // Difficulty buttons keep the full value name. They sit on a second interfaceGameMode
        // component on the difficulty dialog.
        foreach (Difficulty d in Enum.GetValues(typeof(Difficulty)))
            Build.Button("bt" + d, difficulty.transform, () => difficulty.SetDifficulty(d));
    }

    // A prefab's listeners are the component's own methods, so that the clone calls the clone.
    static partial void OptionsFormMore(GameObject root)
    {
        var o = root.AddComponent<interfaceOptions>();
        var t = root.transform;
        // Check and Volume each create a control under the prefab root and attach the handler
        // before returning it.
        Toggle Check(string name, UnityAction<bool> handler) { var c = Build.Toggle(name, t); c.onValueChanged.AddListener(handler); return c; }
        Slider Volume(string name, UnityAction<float> handler) { var s = Build.Add<Slider>(name, t); s.onValueChanged.AddListener(handler); return s; }

        o.cbCustomCursor = Check("cbCustomCursor", o.CustomCursor);
        o.cbFullScreen = Check("cbFullScreen", o.FullScreen);
        o.cbShowHelp = Check("cbShowHelp", o.ShowHelp);
        o.cbShowHint = Check("cbShowHint", o.ShowHint);
        o.MusicVolume = Volume("MusicVolume", o.SetMusicVolume);
        o.SFXVolume = Volume("SFXVolume", o.SetSFXVolume);
        o.labelGameMode = Build.Add<TextMeshProUGUI>("labelGameMode", t);
        o.labelDifficulty = Build.Add<TextMeshProUGUI>("labelDifficulty", t);
        PrefabButton("btGameMode", t, o.ChangeGameMode);
        // The Dialog must already be on the root. FormPrefabs adds it before calling OptionsForm;
        // without it, the next line throws on null.
        var dialog = root.GetComponent<Dialog>();
        dialog.OkButton = PrefabButton("btOptionsOk", t, o.Ok);
        dialog.EscapeButton = PrefabButton("btOptionsCancel", t, o.Cancel);
        // btOk and btCancel are the same buttons as the dialog's OK and escape buttons.
        o.btOk = (RectTransform)dialog.OkButton.transform;
        o.btCancel = (RectTransform)dialog.EscapeButton.transform;

        // The flag button opens the language panel; its toggles are in the order Language() expects.
        o.btFlag = Build.Add<Image>("btFlag", Build.Obj("Flag", t).transform);
        o.btFlag.gameObject.AddComponent<Button>().onClick.AddListener(o.Language);
        o.LanguageGameObject = (RectTransform)Build.Add<Image>("LanguagePanel", t, false).transform;
        var group = o.LanguageGameObject.gameObject.AddComponent<ToggleGroup>();
        foreach (var language in new[] { "English", "Polish", "German", "Czech", "Russian" })
        {
            var toggle = Build.Toggle(language, o.LanguageGameObject);
            toggle.group = group;
            // Binds each toggle to the interfaceOptions method with the language's exact name,
            // taking a bool. If no such method exists, CreateDelegate throws while the prefab is
            // built.
            toggle.onValueChanged.AddListener((UnityAction<bool>)Delegate.CreateDelegate(typeof(UnityAction<bool>), o, language));
            o.LanguageToggles.Add(toggle);
        }
        PrefabButton("btLanguageClose", o.LanguageGameObject, o.LanguageClose);
        // The eleven flag sprites are added to SpriteFlags in this order, so a flag's index is its
        // position in this list.
        foreach (var flag in new[] { "Usa", "Brazil", "France", "Germany", "Italy", "Netherlands", "Japan", "Russia", "Spain", "Poland", "Czech-Republic" })
            o.SpriteFlags.Add(Sprite.Blank(flag));
    }

    // What the open Options dialog shows besides its labels: the controls' values and the flag.
    static void ShowOptions()
    {
        // Uses the first interfaceOptions found. If none exists, nothing is printed.
        var o = UnityEngine.Object.FindObjectsOfType<interfaceOptions>().FirstOrDefault();
        if (o == null) return;
        // The invariant culture keeps a dot as the decimal separator, and "0.##" trims trailing
        // zeros. So 0.5 prints "0.5", 1 prints "1" and 0.333 prints "0.33".
        Console.WriteLine(string.Format(System.Globalization.CultureInfo.InvariantCulture,
            "options: music {0:0.##}  effects {1:0.##}  fullscreen {2}  cursor {3}  help {4}  hint {5}  language {6}  flag {7}",
            o.MusicVolume.value, o.SFXVolume.value, On(o.cbFullScreen), On(o.cbCustomCursor), On(o.cbShowHelp), On(o.cbShowHint),
            Main.main.SaveData.GameLanguage, o.btFlag.sprite != null ? o.btFlag.sprite.name : "none"));
    }

    static string On(Toggle t) { return t.isOn ? "on" : "off"; }
}
