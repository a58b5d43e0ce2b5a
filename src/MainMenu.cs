/*
 * Builds the main menu: Awake sets the version label, demo buy button and parks the bottom bar;
 * Start settles the active player and plays intro tweens, most delayed 1.5 s; the public methods
 * are button handlers that open dialogs or go through LoadingScreen.LoadLevel to another scene.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.SceneManagement;
using DarkTonic.MasterAudio;
using System;
using I2.Loc;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    public static MainMenu instance;

    [Header("Config")]
    public Image edWelcomeBack;
    public TextMeshProUGUI edWelcome;
    public TextMeshProUGUI BuildVersion;

    [Header("Dialogs")]
    public Dialog formCreatePlayer;
    public formError formError;
    public RectTransform formPlayers;

    public RectTransform btExtras;
    public CanvasGroup btAchievements;
    public GameObject btLevelEditor;
    public RectTransform BottomBar;
    public RectTransform btBuy;
    public RectTransform btUnlockNow;
    public RectTransform btQuit;
    public RectTransform btMoreGames;

    void Awake()
    {
        instance = this;
        this.BuildVersion.text = "<color=white>Version</color> " + Main.Version + " <color=white>- Build</color> " + Main.VersionDate;
        // The version label is visible only when cheats are enabled.
        this.BuildVersion.gameObject.SetActive(Main.main.IsCheatEnabled());

        // Parked below the screen; Start slides it up to y = 75 after the intro delay.
        this.BottomBar.anchoredPosition = new Vector2(0, -125);

        // In demo mode the buy button fades in over 1 s after a 2 s delay; otherwise it is hidden.
        if(Main.main.Config.Demo)
        {
            this.btBuy.gameObject.SetActive(true);
            this.btBuy.GetComponent<CanvasGroup>().alpha = 0;
            this.btBuy.GetComponent<CanvasGroup>().DOFade(1, 1).SetDelay(2);
        }
        else
        {
            this.btBuy.gameObject.SetActive(false);
        }

        Main.main.FadeOutBlack();
    }

    // Use this for initialization
    void Start ()
    {
        LoadingScreen.LasttLevelLoaded = "mainmenu";

        if (Main.main.Player != null)
        {
            // A player named "Player(Editor)" is renamed to empty, which the next check then
            // treats as having no usable player.
            if (Main.main.Player.SaveData.Name == "Player(Editor)")
            {
                Main.main.Player.SaveData.Name = "";
            }
        }

        // With no usable player, an empty list forces the create-player dialog; otherwise the
        // first saved player becomes active.
        if ((Main.main.Player == null || Main.main.SaveData.ActivePlayerIndex == -1 || Main.main.Player.SaveData.Name == ""))
        {
            if (Main.main.SaveData.playerList.Count == 0)
            {
                Dialogs.ShowDialog(this.formCreatePlayer, 2);
            }
            else
            {
                Main.main.SaveData.ActivePlayerIndex = 0;
            }
        }

        this.btExtras.GetComponent<CanvasGroup>().alpha = 0;
        this.btExtras.GetComponent<CanvasGroup>().DOFade(1, 1).SetDelay(1.5f).SetEase(Ease.OutSine);

        this.edWelcomeBack.color = new Color(0, 0, 0, 0);
        this.edWelcomeBack.DOFade(0.4f, 0.2f).SetDelay(1.5f);

        this.edWelcome.transform.localScale = new Vector3(0, 0, 1);
        this.edWelcome.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack).SetDelay(1.5f);

        this.BottomBar.DOAnchorPosY(75, 1).SetDelay(1.5f).SetEase(Ease.OutSine);

        if (Main.main.Config.UseAchievements)
        {
            this.btAchievements.gameObject.SetActive(true);
            this.btAchievements.alpha = 0;
            this.btAchievements.DOFade(1, 0.5f).SetDelay(1.5f);
        }
        else
        {
            this.btAchievements.gameObject.SetActive(false);
        }

        MasterAudio.PlaySound("sfx_menu_in", 1, null, 1.5f);
        // Blocks menu input while the intro tweens play.
        Main.main.SetBlockedUITickCount(2);

        if (!Main.main.Config.LevelEditor)
        {
            this.btLevelEditor.gameObject.SetActive(false);
        }

        // Unlocked games show Quit only; in the else branch UnlockedGame is false, so Unlock Now
        // is always shown there and More Games hidden.
        if (Main.main.SaveData.UnlockedGame)
        {
            this.btUnlockNow.gameObject.SetActive(false);
            this.btQuit.gameObject.SetActive(true);
            this.btMoreGames.gameObject.SetActive(false);
        }
        else
        {
            this.btQuit.gameObject.SetActive(false);
            this.btUnlockNow.gameObject.SetActive(!Main.main.SaveData.UnlockedGame);
            this.btMoreGames.gameObject.SetActive(Main.main.SaveData.UnlockedGame);
        }
    }
	
	// Update is called once per frame
	public void Update ()
    {
		
	}

    private void FixedUpdate()
    {
        // Rebuilt every physics step so a player change or language switch shows at once; with no
        // player the localized "player" word fills the name.
        this.edWelcome.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("welcome"), Main.main.Player != null ? Main.main.Player.SaveData.Name : I2.Loc.LocalizationManager.GetTranslation("player"));
        
    }

    public void ChangePlayer()
    {
        Dialogs.ShowDialog(this.formPlayers);
    }

    public void Quit()
    {
        Dialogs.ShowDialog(Main.main.formQuitGame);
    }

    public void Options()
    {
        Dialogs.ShowDialog(Main.main.formOptions);
    }

    /// <summary>
    /// Saving first keeps progress if the scene change loses state held only in memory.
    /// </summary>
    public void Play()
    {
        Main.main.Save();
        LoadingScreen.LoadLevel("map");
    }

    public void LevelEditor()
    {
        Main.main.Save();
        LoadingScreen.LoadLevel("editor");
    }

    public void Extras()
    {
        Dialogs.ShowDialog(Main.main.formExtras);
    }

    /// <summary>
    /// Opens the store page in the system browser.
    /// </summary>
    public void BuyNow()
    {
        Application.OpenURL("http://www.gamestore.example/shop-secrets-of-magic-3-happy-halloween");
    }

    /// <summary>
    /// The paywall is reached as a scene, through the same loading path as levels.
    /// </summary>
    public void UnlockNow()
    {
        LoadingScreen.LoadLevel("paywall");
    }

    public void MoreGames()
    {
        Application.OpenURL("http://www.gamestore.example");
    }
}
