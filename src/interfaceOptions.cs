/*
 * Shows and edits game settings in a dialog. OnEnable copies the values from Main.main's save data
 * and the current player's save data into toggles, sliders and labels, and then takes a backup of
 * the save data. While the dialog is open, each control writes straight through Main.main. Ok
 * saves, closes the dialog and, inside the "level" scene, reloads that level when the save data
 * reports a changed game mode. Cancel restores the backup instead. A separate language panel
 * scales in and out, and the flag button shows a sprite picked by matching words in the saved
 * language name.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class interfaceOptions : MonoBehaviour
{
    [Header("Buttons")]
    public Toggle cbCustomCursor;
    public Toggle cbFullScreen;
    public Toggle cbShowHelp;
    public Toggle cbShowHint;

    public RectTransform btOk;
    public RectTransform btCancel;

    public Slider SFXVolume;
    public Slider MusicVolume;

    [Header("Editor")]
    public TextMeshProUGUI labelGameMode;
    public TextMeshProUGUI labelDifficulty;

    [Header("Language")]
    public List<Sprite> SpriteFlags = new List<Sprite>();
    /// <summary>
    /// Language() uses fixed positions: 0 English, 1 Polish, 2 German, 3 Czech, 4 Russian. Saving
    /// Russian therefore needs at least five entries, or the indexer throws.
    /// </summary>
    public List<Toggle> LanguageToggles = new List<Toggle>();

    public Image btFlag;
    /// <summary>
    /// Language() and LanguageClose() both read an Image component from this object, so one must be
    /// attached.
    /// </summary>
    public RectTransform LanguageGameObject;

    public void Awake()
    {
        // Only hides the two toggles on mobile. OnEnable still sets their isOn, because the Unity
        // null check there tests whether the object exists, not whether it is active.
        cbCustomCursor.gameObject.SetActive(!Application.isMobilePlatform);
        cbFullScreen.gameObject.SetActive(!Application.isMobilePlatform);
    }

    /// <summary>
    /// Always returns false.
    /// </summary>
    public static bool IsWindowsMobile
    {
        get
        {
            return (false);
        }
    }

    void Start()
    {

    }

    void OnEnable()
    {
        if (cbCustomCursor) cbCustomCursor.isOn = Main.main.SaveData.CustomCursor;
        if (cbFullScreen) cbFullScreen.isOn = Main.main.SaveData.FullScreen;

        // Without a player the help and hint toggles keep whatever state they last showed.
        if (Main.main.Player != null)
        {
            cbShowHelp.isOn = Main.main.Player.SaveData.ShowHelp;
            cbShowHint.isOn = Main.main.Player.SaveData.ShowHint;
        }

        SFXVolume.value = Main.main.SaveData.SfxVolume;
        MusicVolume.value = Main.main.SaveData.MusicVolume;

        UpdateFlagSprite();
        UpdateGameMode();
        // The backup runs after the controls are filled and again on every enable. Cancel restores
        // from the latest one, so only changes made since the dialog last opened are reverted.
        Main.main.SaveData.Backup();
    }

    /// <summary>
    /// Leaves the labels as they are while there is no player. FixedUpdate calls it on every
    /// physics step.
    /// </summary>
    void UpdateGameMode()
    {
        if (Main.main.Player == null)
            return;

        // A game mode outside these three cases leaves the mode label unchanged, but the
        // difficulty label below is still updated.
        switch (Main.main.Player.SaveData.GameMode)
        {
            case GameMode.gmRelaxed:
                labelGameMode.text = I2.Loc.LocalizationManager.GetTranslation("relaxed");
                break;
            case GameMode.gmChallenge:
                labelGameMode.text = I2.Loc.LocalizationManager.GetTranslation("challenge");
                break;
            case GameMode.gmTimed:
                labelGameMode.text = I2.Loc.LocalizationManager.GetTranslation("timed");
                break;
        }
        // Any difficulty other than Casual is shown as "expert".
        labelDifficulty.text = I2.Loc.LocalizationManager.GetTranslation((Main.main.Player.SaveData.Difficulty == Difficulty.Casual) ? "casual" : "expert");
    }

    public void UpdateFlagSprite()
    {
        // When the flag button's parent is hidden, Ok and Cancel are moved to x = -105 and x = 105
        // and keep their y. This runs on every call, not only the first.
        if (!btFlag.transform.parent.gameObject.activeSelf)
        {
            btOk.anchoredPosition = new Vector2(-105, btOk.anchoredPosition.y);
            btCancel.anchoredPosition = new Vector2(105, btCancel.anchoredPosition.y);
        }

        // Checks run in order and the first substring match wins. For example "Portuguese
        // (Brazil)" matches here and gives the "Brazil" sprite. Any name that matches none of
        // them, including "English (United States)", falls through to "Usa".
        if (Main.main.SaveData.GameLanguage.Contains("Portuguese"))
        {
            btFlag.sprite = getFlagSprite("Brazil");
            return;
        }

        if (Main.main.SaveData.GameLanguage.Contains("French"))
        {
            btFlag.sprite = getFlagSprite("France");
            return;
        }

        if (Main.main.SaveData.GameLanguage.Contains("German"))
        {
            btFlag.sprite = getFlagSprite("Germany");
            return;
        }

        if (Main.main.SaveData.GameLanguage.Contains("Italian"))
        {
            btFlag.sprite = getFlagSprite("Italy");
            return;
        }

        if (Main.main.SaveData.GameLanguage.Contains("Dutch"))
        {
            btFlag.sprite = getFlagSprite("Netherlands");
            return;
        }

        if (Main.main.SaveData.GameLanguage.Contains("Japanese"))
        {
            btFlag.sprite = getFlagSprite("Japan");
            return;
        }

        if (Main.main.SaveData.GameLanguage.Contains("Russian"))
        {
            btFlag.sprite = getFlagSprite("Russia");
            return;
        }

        if (Main.main.SaveData.GameLanguage.Contains("Spanish"))
        {
            btFlag.sprite = getFlagSprite("Spain");
            return;
        }

        if (Main.main.SaveData.GameLanguage.Contains("Polish"))
        {
            btFlag.sprite = getFlagSprite("Poland");
            return;
        }

        if (Main.main.SaveData.GameLanguage.Contains("Czech"))
        {
            btFlag.sprite = getFlagSprite("Czech-Republic");
            return;
        }

        btFlag.sprite = getFlagSprite("Usa");
    }

    /// <summary>
    /// Linear search that returns the first sprite whose name is an exact, case-sensitive match, or
    /// null when the list has none.
    /// </summary>
    Sprite getFlagSprite(string sprite)
    {
        foreach (Sprite s in SpriteFlags)
            if (s.name == sprite)
                return s;

        return null;
    }

    public void ShowHelp(bool _value)
    {
        // A per-player setting, so nothing is kept while there is no player.
        if (Main.main.Player != null)
            Main.main.Player.SaveData.ShowHelp = _value;
    }

    public void ShowHint(bool _value)
    {
        // A per-player setting, so nothing is kept while there is no player.
        if (Main.main.Player != null)
            Main.main.Player.SaveData.ShowHint = _value;
    }

    /// <summary>
    /// The cursor, full screen and volume handlers only forward the value to Main.main, which
    /// decides how it is applied and stored.
    /// </summary>
    public void CustomCursor(bool _value)
    {
        Main.main.SetCustomCursor(_value);
    }

    public void FullScreen(bool _value)
    {
        Main.main.SetFullScreen(_value);
    }

    public void SetSFXVolume(float _Volume)
    {
        Main.main.SetSFXVolume(_Volume);
    }

    public void SetMusicVolume(float _Volume)
    {
        Main.main.SetMusicVolume(_Volume);
    }

    void Update()
    {

    }

    public void Ok()
    {
        // Saving comes before the game mode check, so the reload below starts from the saved data.
        Main.main.Save();
        Dialogs.CloseDialog(GetComponent<Dialog>());

        if (Main.main.SaveData.ChangedGameMode())
        {
            // Outside the "level" scene a changed game mode triggers nothing here.
            if (SceneManager.GetActiveScene().name == "level")
            {
                Main.main.SetBlockedUITickCount(1);

                // DOVirtual waits one second before closing all modals and loading "level" through
                // the loading screen.
                DOVirtual.DelayedCall(1, () =>
                {
                    Dialogs.CloseModals();
                    LoadingScreen.LoadLevel("level");
                });
            }
        }
    }

    public void Cancel()
    {
        // Reverts to the backup made in OnEnable. Language changes made while open are undone in
        // the save data, but the localization manager keeps the language already set.
        Main.main.SaveData.Restore();
        Dialogs.CloseDialog(GetComponent<Dialog>());
    }

    /// <summary>
    /// Toggle callbacks fire when a toggle turns on and when it turns off. The language handlers
    /// act only on the toggle turning on, so the toggle being switched off in a group does nothing.
    /// Each handler sets the localization language only when it differs, stores the same string in
    /// the save data and refreshes the flag.
    /// </summary>
    public void Portuguese(bool isOn)
    {
        if (!isOn)
            return;

        if (I2.Loc.LocalizationManager.CurrentLanguage != "Portuguese (Brazil)")
            I2.Loc.LocalizationManager.CurrentLanguage = "Portuguese (Brazil)";

        Main.main.SaveData.GameLanguage = "Portuguese (Brazil)";
        UpdateFlagSprite();
    }

    public void English(bool isOn)
    {
        if (!isOn)
            return;

        if (I2.Loc.LocalizationManager.CurrentLanguage != "English (United States)")
            I2.Loc.LocalizationManager.CurrentLanguage = "English (United States)";

        Main.main.SaveData.GameLanguage = "English (United States)";
        UpdateFlagSprite();
    }

    public void German(bool isOn)
    {
        if (!isOn)
            return;

        if (I2.Loc.LocalizationManager.CurrentLanguage != "German")
            I2.Loc.LocalizationManager.CurrentLanguage = "German";

        Main.main.SaveData.GameLanguage = "German";
        UpdateFlagSprite();
    }

    public void Italian(bool isOn)
    {
        if (!isOn)
            return;

        if (I2.Loc.LocalizationManager.CurrentLanguage != "Italian")
            I2.Loc.LocalizationManager.CurrentLanguage = "Italian";

        Main.main.SaveData.GameLanguage = "Italian";
        UpdateFlagSprite();
    }

    public void Japanese(bool isOn)
    {
        if (!isOn)
            return;

        if (I2.Loc.LocalizationManager.CurrentLanguage != "Japanese")
            I2.Loc.LocalizationManager.CurrentLanguage = "Japanese";

        Main.main.SaveData.GameLanguage = "Japanese";
        UpdateFlagSprite();
    }

    public void French(bool isOn)
    {
        if (!isOn)
            return;

        if (I2.Loc.LocalizationManager.CurrentLanguage != "French")
            I2.Loc.LocalizationManager.CurrentLanguage = "French";

        Main.main.SaveData.GameLanguage = "French";
        UpdateFlagSprite();
    }

    public void Dutch(bool isOn)
    {
        if (!isOn)
            return;

        if (I2.Loc.LocalizationManager.CurrentLanguage != "Dutch")
            I2.Loc.LocalizationManager.CurrentLanguage = "Dutch";

        Main.main.SaveData.GameLanguage = "Dutch";
        UpdateFlagSprite();
    }

    public void Russian(bool isOn)
    {
        if (!isOn)
            return;

        if (I2.Loc.LocalizationManager.CurrentLanguage != "Russian")
            I2.Loc.LocalizationManager.CurrentLanguage = "Russian";

        Main.main.SaveData.GameLanguage = "Russian";
        UpdateFlagSprite();
    }

    public void Polish(bool isOn)
    {
        if (!isOn)
            return;

        if (I2.Loc.LocalizationManager.CurrentLanguage != "Polish")
            I2.Loc.LocalizationManager.CurrentLanguage = "Polish";

        Main.main.SaveData.GameLanguage = "Polish";
        UpdateFlagSprite();
    }

    public void Spanish(bool isOn)
    {
        if (!isOn)
            return;

        if (I2.Loc.LocalizationManager.CurrentLanguage != "Spanish")
            I2.Loc.LocalizationManager.CurrentLanguage = "Spanish";

        Main.main.SaveData.GameLanguage = "Spanish";
        UpdateFlagSprite();
    }

    public void Czech(bool isOn)
    {
        if (!isOn)
            return;

        if (I2.Loc.LocalizationManager.CurrentLanguage != "Czech")
            I2.Loc.LocalizationManager.CurrentLanguage = "Czech";

        Main.main.SaveData.GameLanguage = "Czech";
        UpdateFlagSprite();
    }

    public void Language()
    {
        // The panel's Image stays disabled while it grows from zero to full scale over 0.5 s with
        // OutBack, and is enabled again when the tween completes.
        LanguageGameObject.GetComponent<Image>().enabled = false;
        LanguageGameObject.transform.localScale = new Vector3(0, 0, 1);
        LanguageGameObject.gameObject.SetActive(true);

        LanguageGameObject.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack)
            .OnComplete(() =>
           {
               LanguageGameObject.GetComponent<Image>().enabled = true;
           });

        // Each check is independent, and only five languages have toggles here. For any other
        // saved language the toggles are left as they were.
        if (Main.main.SaveData.GameLanguage.Contains("English"))
            LanguageToggles[0].isOn = true;

        if (Main.main.SaveData.GameLanguage.Contains("Polish"))
            LanguageToggles[1].isOn = true;

        if (Main.main.SaveData.GameLanguage.Contains("German"))
            LanguageToggles[2].isOn = true;

        if (Main.main.SaveData.GameLanguage.Contains("Czech"))
            LanguageToggles[3].isOn = true;

        if (Main.main.SaveData.GameLanguage.Contains("Russian"))
            LanguageToggles[4].isOn = true;

        MasterAudio.PlaySound("sfx_menu_in");
    }

    public void LanguageClose()
    {
        // The Image is hidden at once, while the object itself is deactivated only after the 0.5 s
        // shrink finishes.
        LanguageGameObject.DOScale(new Vector3(0, 0, 1), 0.5f).SetEase(Ease.InSine)
                .OnComplete(() =>
                {
                    LanguageGameObject.gameObject.SetActive(false);
                });

        LanguageGameObject.GetComponent<Image>().enabled = false;

        MasterAudio.PlaySound("sfx_menu_out");
    }

    public void ChangeGameMode()
    {
        // Opens the game mode form over this dialog with a fade.
        Dialogs.ShowDialog(Main.main.formGameMode, 0f, ShowDialogEffect.Fade);
    }

    public void FixedUpdate()
    {
        // Runs only while this component is enabled, so the labels follow the player's save data
        // for as long as the dialog is open.
        UpdateGameMode();
    }
}
