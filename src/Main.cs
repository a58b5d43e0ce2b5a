/*
 * Sets up the game's single persistent Main object on top of MainBase: it keeps one instance,
 * reads and writes the save file as UTF-8 JSON in the save folder, and builds the options, quit
 * and extras dialogs under the main canvas. Load runs once, from StartGame in MainBase.Start,
 * copies stored settings into SaveData and applies screen, volume and cursor through the base
 * setters; LoadPrefabs follows through FinishLoading. Save also runs whenever the application
 * loses focus.
 */
using System;
using System.IO;
using System.Text;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Serialized whole to JSON by Save and filled back in place by Load.
/// </summary>
[Serializable]
public class SaveData : BaseSaveData
{
}

public class Main : MainBase
{
    private static Main _main;
    [Header("Editor")]
    public Dialog formOptions;
    public Dialog formQuitGame;
    public Dialog formExtras;
    public Dialog formGameMode;
    public Dialog formDifficulty;
    public Loading Loading;
    public Texture2D CursorTexture;

    [Header("Runtime")]
    [Header("SaveData")]
    public SaveData SaveData;

    /// <summary>
    /// Returns the cached instance, or searches the scene when the cache is empty or its object was
    /// destroyed, since Unity's bool test on a destroyed object is false.
    /// </summary>
    public static Main main
    {
        get
        {
            if (_main)
                return _main;

            _main = FindObjectOfType<Main>();
            return _main;
        }
    }

    public override void Awake()
    {
        // The first instance claims the singleton and runs base Awake; any later copy, such as one
        // from reloading a scene, destroys its own GameObject so all state stays on one object.
        if (_main == null)
        {
            _main = this;
            Screen.fullScreen = true;
            base.Awake();
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public override void Load()
    {
        Debug.Log("Load Game");
        Debug.Log("Persistent Data Path = " + Main.main.SaveFolder);

        if (File.Exists(Path.Combine(Main.main.SaveFolder, "save.sav")))
        {
            Debug.Log("Loading Previous Saved Game");
            string SaveFile = Path.Combine(Main.main.SaveFolder, "save.sav");
            string json = "";

            try
            {
                byte[] data = File.ReadAllBytes(SaveFile);
                json = Encoding.UTF8.GetString(data, 0, data.Length);
                // FromJsonOverwrite fills the existing SaveData, so fields absent from the file
                // keep their current values.
                JsonUtility.FromJsonOverwrite(json, this.SaveData);

                // Full screen is taken from the save except for the WindowsStore publisher, where
                // the window is left as it is.
                if (this.Config.Publisher != Publisher.WindowsStore)
                {
                    Main.main.SetFullScreen(Main.main.SaveData.FullScreen);
                }

                this.SetMusicVolume(this.SaveData.MusicVolume);
                this.SetSFXVolume(this.SaveData.SfxVolume);

                SetCustomCursor(this.SaveData.CustomCursor);
            }
            catch (Exception ex)
            {
                // On a read or parse failure the exception is logged with the raw JSON and loading
                // continues with the values already set; the steps below still run.
                Debug.LogException(new Exception("Error Loading Game - " + ex.Message + " - Load Data = " + json, ex));
            }
        }
        else
        {
            Debug.Log("No Previous Game Found...");

            // Without a save file the custom cursor defaults to on unless Config.NoCustomCursor is
            // set.
            this.SaveData.CustomCursor = !Main.main.Config.NoCustomCursor;

            this.SetFullScreen(this.SaveData.FullScreen);
            Main.main.SetCustomCursor(this.SaveData.CustomCursor);
        }

        // A full-game config unlocks the game whatever the saved flag says.
        if (this.Config.FullGame)
        {
            this.SaveData.UnlockedGame = true;
        }

        // When an external translation file is enabled and loaded, it replaces the normal language
        // setup.
        if(!this.CheckExternalTranslation())
        {
            this.ConfiguraGameLanguage();
        }
    }

    public override void LoadPrefabs()
    {
        Debug.Log("Starting Form Options...");
        // Each dialog prefab is loaded from Resources, parented to the main canvas at zero local
        // position and unit scale, and hidden until opened.
        this.formOptions = ((GameObject)Instantiate(Resources.Load("Prefabs/formOptions"))).GetComponent<Dialog>();
        this.formOptions.transform.SetParent(this.Canvas.transform);
        this.formOptions.transform.localPosition = Vector3.zero;
        this.formOptions.transform.localScale = Vector3.one;
        this.formOptions.gameObject.SetActive(false);

        Debug.Log("Starting Form Quit Game...");
        this.formQuitGame = ((GameObject)Instantiate(Resources.Load("Prefabs/formQuitGame"))).GetComponent<Dialog>();
        this.formQuitGame.transform.SetParent(this.Canvas.transform);
        this.formQuitGame.transform.localPosition = Vector3.zero;
        this.formQuitGame.transform.localScale = Vector3.one;
        this.formQuitGame.gameObject.SetActive(false);

        Debug.Log("Starting Form Extras");
        this.formExtras = ((GameObject)Instantiate(Resources.Load("Prefabs/formExtras"))).GetComponent<Dialog>();
        this.formExtras.transform.SetParent(this.Canvas.transform);
        this.formExtras.transform.localPosition = Vector3.zero;
        this.formExtras.transform.localScale = Vector3.one;
        this.formExtras.gameObject.SetActive(false);

        // Moves the UI blocker above the new dialogs so it can still catch clicks over them.
        BlockUI.SetAsLastSibling();
    }

    public override void Save()
    {
        // With no players nothing is written and any existing save file is left untouched.
        if (this.SaveData.playerList.Count <= 0)
        {
            return;
        }

        // Records the active player's position; IndexOf gives -1 when there is no active player,
        // which ValidActivePlayerIndex reads as none.
        Main.main.SaveData.ActivePlayerIndex = this.SaveData.playerList.IndexOf(Main.main.Player);

        try
        {
            string SaveData = JsonUtility.ToJson(this.SaveData);

            string File = Path.Combine(Main.main.SaveFolder, "save.sav");
            byte[] data = Encoding.UTF8.GetBytes(SaveData);
            System.IO.File.WriteAllBytes(File, data);

            // Volumes and language are mirrored to PlayerPrefs as well as the save file.
            PlayerPrefs.SetFloat("MusicVolume", this.SaveData.MusicVolume);
            PlayerPrefs.SetFloat("SfxVolume", this.SaveData.SfxVolume);
            PlayerPrefs.SetString("Language", this.SaveData.GameLanguage);
        }
        catch (Exception ex)
        {
            Debug.LogException(new Exception("Error Saving Game : " + ex.Message, ex));
        }
    }

    public bool IsMobile()
    {
        // True only for the six iOS and Android publisher values.
        return this.Config.Publisher == Publisher.iOSFree ||
               this.Config.Publisher == Publisher.iOSFull ||

               this.Config.Publisher == Publisher.GoogleAndroidFree ||
               this.Config.Publisher == Publisher.GoogleAndroidFull ||

               this.Config.Publisher == Publisher.AmazonAndroidFree ||
               Main.main.Config.Publisher == Publisher.AmazonAndroidFull;
    }
}
