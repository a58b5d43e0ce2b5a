/*
 * Runs the level-select map screen. Start restores the saved scroll offset. FixedUpdate then
 * scrolls once to the current level's button after a short delay, keeps the level label and saved
 * offset up to date, and re-checks on every tick whether a story dialog or the demo-ended dialog
 * should open. Map.instance is a static singleton that MapLevel and MapDialog reach the map
 * through. Each story dialog is picked from the unlocked level and the seen-dialog tags in
 * PlayerDialog, and MapDialog.SkipDialog records the tag so the dialog does not come back.
 */
using CameraTransitions;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Map : MonoBehaviour
{
    [Header("Editor")]
    public CameraTransitionsAssistant CameraTransition;
    public Camera MapCamera;
    public Camera SchoolCamera;
    public SchoolScreen SchoolScreen;
    public TextMeshProUGUI labelLevel;
    public RectTransform Content;
    public Dialog formMenu;
    public Dialog formDemoEnded;
    public MapDialog MapDialog;
    public StoreButtons StoreButtons;
    public RectTransform LevelInfoObject;
    public RectTransform LockedObject;
    public RectTransform ClickToPlayObject;
    public TextMeshProUGUI labelLevelInfo;
    public TextMeshProUGUI labelMovesInfo;
    public TextMeshProUGUI labelTimeInfo;
    public CanvasGroup InfoCanvasGroup;

    [Header("Help")]
    public ArrowHelp ArrowPlay;
    [Header("Editor")]
    public RectTransform btPlay;

    /// <summary>
    /// Set in Awake. MapLevel's static ActiveMapLevelButton property and MapDialog.Show both go
    /// through it, so this Map must have woken before they run.
    /// </summary>
    public static Map instance;
    public RectTransform ScrollView;
    /// <summary>
    /// Latches after the demo-ended dialog has been shown, so FixedUpdate does not reopen it on
    /// every tick.
    /// </summary>
    bool ShowedDemoMessage;
    public MapLevel ActiveMapLevelButton;
    /// <summary>
    /// Seconds left before the auto-scroll to the active button; it only counts down while no modal
    /// is open. Positive means a scroll is pending, 0 means it has run, and -1 (set in Start when
    /// the selected level is 1) means it never runs.
    /// </summary>
    public float NeedFocusButtonTickCount = 1.5f;

    void Awake()
    {
        instance = this;
        StoreButtons.UpdateButtonsInfo();
    }

    public void OnDisable()
    {
    }

    void Start()
    {
        // FixedUpdate writes this offset back on every tick, so the map reopens where the player
        // left it.
        Content.anchoredPosition = new Vector2(0, Main.main.Player.SaveData.MapOffSet);

        Main.main.SetBlockedUITickCount();
        NeedFocusButtonTickCount = Main.main.Player.SaveData.Level > 1 ? 1.5f : -1;
        Main.main.FadeOutBlack();

        ShowDialog();
    }

    void FixedUpdate()
    {

        if (NeedFocusButtonTickCount > 0 && Dialogs.Modals.Count == 0)
        {
            NeedFocusButtonTickCount -= Time.fixedDeltaTime;
            if (NeedFocusButtonTickCount <= 0 && MapLevel.ActiveMapLevelButton != null)
            {
                float Position = MapLevel.ActiveMapLevelButton.GetComponent<RectTransform>().anchoredPosition.y;
                // Target y is 1354 minus the button's y, clamped to 0..2730, and the tween runs
                // for 2 seconds. For example, a button at y 400 scrolls to 954, while a button at
                // y -2000 gives 3354 and is clamped to 2730.
                Content.DOAnchorPos(new Vector2(Content.anchoredPosition.x, Mathf.Clamp(1354 - Position, 0, 2730)), 2).SetEase(Ease.InOutSine);
                // Zeroing the counter stops the outer condition from matching again, so the scroll
                // happens only once.
                NeedFocusButtonTickCount = 0;
            }
        }

        // Caps the selected level at 100 before the label formats it.
        if (Main.main.Player.SaveData.Level > 100)
            Main.main.Player.SaveData.Level = 100;
        labelLevel.SetText(LocalizationManager.GetTranslation("level"), Main.main.Player.SaveData.Level);

        // Saves the offset on every tick, including while the focus tween is moving it.
        Main.main.Player.SaveData.MapOffSet = Content.anchoredPosition.y;
        // Called on every tick because ShowDialog returns early while UI is blocked, a modal is
        // open or a map dialog is up; a pending dialog therefore starts on the first tick after
        // those clear.
        ShowDialog();

        // The demo prompt opens automatically only with no modal open and the blocked-UI counter
        // at -1 or below. ShowDemoMessage itself does nothing unless the selected level is above
        // 15.
        if (Main.main.Config.Demo && Main.main.BlockedUITickCount <= -1 && !ShowedDemoMessage && Dialogs.Modals.Count.Equals(0))
        {
            ShowDemoMessage();
        }
    }

    public void Play()
    {
        // In demo mode a selected level above 15 shows the demo-ended dialog and aborts. Otherwise
        // the save, including the newly selected Level, is written before the level scene loads.
        if (Main.main.Config.Demo)
        {
            if (ShowDemoMessage())
                return;
        }
        Main.main.Save();
        LoadingScreen.LoadLevel("level");
    }

    public void Menu()
    {
        Dialogs.ShowDialog(formMenu, 0, ShowDialogEffect.Fade);
    }

    public void MainMenu()
    {
        Main.main.Save();
        LoadingScreen.LoadLevel("mainmenu");
    }

    public void Options()
    {
        Dialogs.ShowDialog(Main.main.formOptions, 0, ShowDialogEffect.Fade);
    }

    public void QuitGame()
    {
        Dialogs.ShowDialog(Main.main.formQuitGame, 0, ShowDialogEffect.Fade);
    }

    public void ShowDialog()
    {
        // A new dialog is not started over a blocked UI, an open modal or a map dialog that is
        // still running.
        if (Main.main.BlockedUITickCount > 0
            || Dialogs.Modals.Count > 0
            || global::MapDialog.ShowingDialog)
            return;

        // The level-1 introduction. Its close callback shows the help arrows on the school
        // screen's map button and on the map's play button.
        if (NeedShowDialog(1))
            MapDialog.Show("dialog1", new MapDialogInfo[]
                {
                    new MapDialogInfo("dialog1", 1),
                    new MapDialogInfo("dialog2", 1),
                    new MapDialogInfo("dialog3", 3),
                    new MapDialogInfo("dialog4", 2),
                    new MapDialogInfo("dialog5", 2),
                    new MapDialogInfo("dialog6", 1),
                    new MapDialogInfo("dialog7", 1, _Alone: true),
                    new MapDialogInfo("dialog8", 1, _Alone: true)
                }, () =>
                {
                    global::SchoolScreen.instance.ArrowMap.Show();
                    instance.ArrowPlay.Show();
                });

        if (NeedShowDialog(2))
        {
            // Hides the school map button while the callback points the player at the first school
            // item.
            SchoolScreen.HideMapButton = true;
            MapDialog.Show("dialog2", new MapDialogInfo[] { new MapDialogInfo("dialog9", 1) },
                () =>
                {
                    SchoolScreen.ArrowFirstItem.Show();
                });
        }

        // The level 9, 19, 36, 50 and 65 dialogs unlock school item groups 1 to 5 in turn when
        // they close.
        if (NeedShowDialog(9))
            MapDialog.Show("dialog9", new MapDialogInfo[] { new MapDialogInfo("dialog17", 1) },
                () =>
                {
                    global::SchoolScreen.instance.UnlockItems(1);
                });

        if (NeedShowDialog(19))
            MapDialog.Show("dialog19", new MapDialogInfo[] { new MapDialogInfo("dialog18", 1) },
                () =>
                {
                    global::SchoolScreen.instance.UnlockItems(2);
                });

        if (NeedShowDialog(36))
            MapDialog.Show("dialog36", new MapDialogInfo[] { new MapDialogInfo("dialog19", 1) },
                () =>
                {
                    global::SchoolScreen.instance.UnlockItems(3);
                });

        if (NeedShowDialog(50))
            MapDialog.Show("dialog50", new MapDialogInfo[] { new MapDialogInfo("dialog20", 1) },
                () =>
                {
                    global::SchoolScreen.instance.UnlockItems(4);
                });

        if (NeedShowDialog(65))
            MapDialog.Show("dialog65", new MapDialogInfo[] { new MapDialogInfo("dialog21", 1) },
                () =>
                {
                    global::SchoolScreen.instance.UnlockItems(5);
                });

        // Not tied to a level: it shows once after the Ending flag is set, as long as not every
        // school item has been bought, and is checked by its tag directly.
        if (Main.main.Player.SaveData.Ending && !Main.main.Player.SaveData.PlayerDialog.Dialogs.Contains("dialog26") && !Main.main.Player.SaveData.BoughtEverything)
            MapDialog.Show("dialog26", new MapDialogInfo[] { new MapDialogInfo("dialog26", 1) });

        // Needs both unlocked level 101 and every school item bought; closing it loads the
        // credits.
        if (NeedShowDialog(101) && Main.main.Player.SaveData.BoughtEverything)
            MapDialog.Show("dialog101", new MapDialogInfo[]
                {
                    new MapDialogInfo("dialog22", 3),
                    new MapDialogInfo("dialog23", 2),
                    new MapDialogInfo("dialog24", 1),
                    new MapDialogInfo("dialog25", 1, _Alone: true),
                }, ShowGameCompleted);

        return;
    }

    public void ShowGameCompleted()
    {
        LoadingScreen.LoadLevel("credits");
    }

    /// <summary>
    /// Level-tied tags are "dialog" plus the level. For level 9, this is true only while
    /// UnlockedLevel is exactly 9 and "dialog9" has not been recorded; SkipDialog records that same
    /// tag.
    /// </summary>
    bool NeedShowDialog(int _Level)
    {
        return !Main.main.Player.SaveData.PlayerDialog.Dialogs.Contains("dialog" + _Level) && Main.main.Player.SaveData.UnlockedLevel == _Level;
    }

    public void Credits()
    {
        LoadingScreen.LoadLevel("credits");
    }

    public void School()
    {
        // MapDialog.Show calls this for every dialog, so the check keeps an already active school
        // camera from restarting the transition. UI is blocked before the transition starts.
        if (!SchoolCamera.gameObject.activeSelf)
        {
            Main.main.SetBlockedUITickCount();
            CameraTransition.cameraA = MapCamera;
            CameraTransition.cameraB = SchoolCamera;
            CameraTransition.ExecuteTransition();
        }
    }

    public void HideLevelInfo()
    {
        InfoCanvasGroup.gameObject.SetActive(false);
    }

    public void ShowLevelInfo(LevelInfo LevelInfo, Vector3 Position)
    {
        // The stats panel shows only for completed levels, the lock only for levels beyond the
        // unlocked one, and the play hint only for the unlocked level while it is not completed.
        LevelInfoObject.gameObject.SetActive(LevelInfo.Completed);
        LockedObject.gameObject.SetActive(LevelInfo.Level > Main.main.Player.SaveData.UnlockedLevel);
        ClickToPlayObject.gameObject.SetActive(LevelInfo.Level == Main.main.Player.SaveData.UnlockedLevel && !LevelInfo.Completed);

        labelLevelInfo.text = string.Format(LocalizationManager.GetTranslation("level"), "<color=white>" + LevelInfo.Level + "</color>");
        labelMovesInfo.text = LevelInfo.Movements.ToString();
        labelTimeInfo.text = GameUtils.SecondsToTimeText(LevelInfo.Time);
        // Resetting alpha to 0 makes every hover fade the panel in from transparent over half a
        // second.
        InfoCanvasGroup.alpha = 0;
        InfoCanvasGroup.DOFade(1, 0.5f);
        InfoCanvasGroup.gameObject.SetActive(true);

        // Places the panel relative to the hovered button, offset by (0, 125, 0) through
        // GameUtils.Translate.
        InfoCanvasGroup.GetComponent<RectTransform>().anchoredPosition = GameUtils.Translate(Position, 0, 125, 0);
    }

    /// <summary>
    /// Returns true once the selected level is past 15. It then opens the demo-ended dialog,
    /// latches the flag and hides the play button; Play uses the return value to abort.
    /// </summary>
    bool ShowDemoMessage()
    {
        if (Main.main.Player.SaveData.Level > 15)
        {
            Dialogs.ShowDialog(formDemoEnded, 0, ShowDialogEffect.Fade);
            ShowedDemoMessage = true;
            btPlay.gameObject.SetActive(false);

            return true;
        }

        return false;
    }

    public void BuyGame()
    {
        // Opens the store page in the browser, then closes the demo-ended dialog.
        Application.OpenURL("http://www.studio.example/shop-secrets-of-magic-3-happy-halloween");
        Dialogs.CloseDialog(formDemoEnded);
    }
}
