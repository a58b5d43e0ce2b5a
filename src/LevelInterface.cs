/*
 * Runs the in-level HUD and the per-level tutorial. Start plays a level-start intro, and only when
 * its last fade ends does it set Playing and CanShowHelp; those flags gate the end-of-level checks
 * and the help timers. Each fixed step, FixedUpdate refreshes the moves, time, gold and score
 * labels from Board.board and the player's save data. It then opens the no-moves or time-over
 * dialog once the board has been quiet, and calls CheckHelp. CheckHelp shows at most one tutorial
 * step per call, recording each tag in SaveData.Help so a step appears once per save. Highlighted
 * tokens are moved to the UIGlobal layer, and the completion callback handed to formHelp moves
 * them back to Board.
 */
using DG.Tweening;
using MoreMountains.NiceVibrations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using TWD.UI;


public class LevelInterface : MonoBehaviour
{


    /// <summary>
    /// Set in Awake and cleared to null in OnDisable, so code reaching it while this component is
    /// disabled gets null.
    /// </summary>
    public static LevelInterface instance;
    public Camera CameraInterface;
    public Camera CameraBackground;

    [Header("Help")]
    public TextMeshProUGUI labelCoinHelp;


    [Header("Help")]
    public Image ArrowHelpMoves;


    [Header("Config")]
    public TextMeshProUGUI labelLevel;
    public TextMeshProUGUI labelCoin;
    public AnimatedValue labelScore;

    public TextMeshProUGUI MovementsLeftLabel;
    public TextMeshProUGUI TimeLeftLabel;
    public RectTransform PanelMovements;
    public Image MovementsLeftInfinity;



    public RectTransform LeftBarLayout;
    public RectTransform LeftBar;
    public RectTransform GoldBar;

    public TextMeshProUGUI labelNoValidMoves;
    public Dialog formMenu;
    public Dialog formLevelCompleted;
    public Dialog formNoMovesLeft;
    public Dialog formTimeOver;
    public Dialog formEvilForces;
    public RectTransform formEvilForcesImp;
    public RectTransform formEvilForcesWeb;




    public formHelp formHelp;

    public ArrowHelp ArrowHelp;
    public RectTransform HelpMask;
    public PowerUpUnlocked formPowerUpUnlocked;


    public Dialog formHelpBonusPowerUpCasual;
    public Dialog formHelpBonusPowerUpExpert;


    public HintArrow HintArrow;
    public GameObject MovesInterface;
    public TextMeshProUGUI LevelStartText;
    public Image LevelStartImage;
    /// <summary>
    /// Countdown in seconds for the one-time bonus power-up help. It starts at -1, and FixedUpdate
    /// only counts it down while it is above zero, so nothing happens unless another caller sets it
    /// positive. The dialog opens on the step it drops below zero.
    /// </summary>
    public float TemBonusPowerUp = -1f;
    public DarkTonic.MasterAudio.DynamicSoundGroupCreator SoundGroudCreator;
    public LayerMask EvertythingMask;
    [Header("Runtime")]
    public bool Playing;
    /// <summary>
    /// Seconds of play counted only while no modal is open and help is allowed. Both help and the
    /// bonus countdown need this to exceed 1.0.
    /// </summary>
    public float PlayingTickCount;
    /// <summary>
    /// Seconds since the last help step. CheckNeedShowHelp resets it to 0, so the next step needs
    /// more than 2 seconds of unpaused play, e.g. a 3-second help dialog adds nothing because
    /// modals pause the count.
    /// </summary>
    public float LastHelpTickCount;
    /// <summary>
    /// Stays false until the intro fade completes, which keeps both timers and every help step off
    /// during the intro.
    /// </summary>
    bool CanShowHelp = false;
    public RectTransform CanvasFront;
    /// <summary>
    /// Token whose world position the help mask copies every fixed step. It is only set for the
    /// chest step and is cleared in that step's callback.
    /// </summary>
    Token HelpMaskToFollow;


    public void Awake()
    {
        instance = this;
        // Starting at 2 means the gap between help steps is almost met already. The first step can
        // appear as soon as PlayingTickCount passes 1 second, since one more step pushes this past
        // 2.
        LastHelpTickCount = 2f;
    }


    public void OnEnable()
    {
    }

    public void OnDisable()
    {
        instance = null;
    }




    public void FixedUpdate()
    {



        // Timers pause while any modal dialog is open or before the intro ends, so time spent
        // reading a help dialog does not count toward the gaps.
        if (Dialogs.Modals.Count == 0 && CanShowHelp)
        {
            PlayingTickCount += Time.fixedDeltaTime;
            LastHelpTickCount += Time.fixedDeltaTime;
        }

        // Copied each step so the mask keeps up with a token that moves. Unity's implicit bool is
        // false when the field is null or the token was destroyed, so no copy happens then.
        if (HelpMaskToFollow) HelpMask.transform.position = HelpMaskToFollow.transform.position;







        if (Board.board.isPlaying() && CanShowHelp)
        {
            // CheckHelp repeats the playing and timing checks itself, so calling it here only adds
            // the CanShowHelp gate.
            CheckHelp();


            if (Board.board.isPlaying())
            {
                // The bonus countdown runs under the same gates as help, so it stands still while
                // any dialog, including another help step, is open.
                if (Main.main.Player.SaveData.ShowHelp && Dialogs.Modals.Count == 0 && PlayingTickCount > 1.0f && LastHelpTickCount > 2.0f)
                {

                    if (TemBonusPowerUp > 0)
                    {
                        TemBonusPowerUp -= Time.fixedDeltaTime;

                        if (TemBonusPowerUp < 0f)
                        {
                            // The stored tag makes this dialog one-time per save. Difficulty
                            // Casual picks the casual form, and any other difficulty picks the
                            // expert form.
                            if (!Main.main.Player.SaveData.Help.Contains("Bonus_PoweUp"))
                            {
                                Main.main.Player.SaveData.Help.Add("Bonus_PoweUp");



                                Dialogs.ShowDialog(Main.main.Player.SaveData.Difficulty == global::Difficulty.Casual ? formHelpBonusPowerUpCasual : formHelpBonusPowerUpExpert);

                            }

                        }
                    }

                }

            }
        }









        // The moves panel is visible in challenge and relaxed modes. The number itself is shown
        // only in challenge, while relaxed shows the infinity image instead.
        MovementsLeftLabel.transform.parent.gameObject.SetActive(Main.main.Player.SaveData.GameMode == GameMode.gmChallenge || Main.main.Player.SaveData.GameMode == GameMode.gmRelaxed);
        MovementsLeftLabel.gameObject.SetActive(Main.main.Player.SaveData.GameMode == GameMode.gmChallenge);

        // Remaining moves equal the limit minus the movements made, e.g. a limit of 20 with 7 made
        // shows 13.
        MovementsLeftLabel.text = (Board.board.Info.MovementsLimit - Board.board.Statistics.Movements).ToString();

        TimeLeftLabel.transform.parent.gameObject.SetActive(Main.main.Player.SaveData.GameMode == GameMode.gmTimed);
        // Remaining time is rounded to whole seconds and clamped to 0..999999 before formatting. A
        // 60-second limit after 12.6 seconds gives 47.4, which shows as 47; past the limit it
        // shows 0.
        TimeLeftLabel.text = Mathf.Clamp(Mathf.RoundToInt(Board.board.Info.TimeLimit - Board.board.Statistics.TimePlaying), 0, 999999).SecondsToTimeTextWithOutLabels();
        MovementsLeftInfinity.gameObject.SetActive(Main.main.Player.SaveData.GameMode == GameMode.gmRelaxed);

        // Shows saved gold minus the coins still animating, e.g. 500 gold with 30 coins in flight
        // shows 470.
        labelCoin.text = (Main.main.Player.SaveData.Gold - (int)Board.board.Statistics.CoinsAnimating).ToString();
        labelCoinHelp.text = labelCoin.text;
        // The score goes through AnimatedValue.SetValue each step rather than being written as
        // text.
        labelScore.SetValue(Board.board.Statistics.Score);


        // End checks need the intro finished, no modal open and a board status of bsPlaying. Once
        // a dialog clears Playing, neither check runs again in this level.
        if (Playing && Dialogs.Modals.Count == 0 && Board.board.Status == BoardStatus.bsPlaying)
        {

            if (!Board.board.HasMovementsAvailable())
            {
                // Both board counters since the last movement and the last spawn must exceed 1.0.
                // Until they do, the check simply repeats on later steps.
                if (Board.board.LastMovementTickCount > 1.0f && Board.board.LastSpawnTickCount > 1.0f)
                {
                    // Cleared before the dialog opens so that the time check just below and later
                    // steps skip.
                    Playing = false;
                    Dialogs.ShowDialog(formNoMovesLeft);
                }
            }

            // Playing is checked again, so if both fail in the same step only the no-moves
            // dialog opens.
            if (Playing && !Board.board.HasTimeLeft())
            {
                if (Board.board.LastMovementTickCount > 1.0f && Board.board.LastSpawnTickCount > 1.0f)
                {
                    Playing = false;
                    Dialogs.ShowDialog(formTimeOver);
                }
            }
        }
    }

    public void Start()
    {
        // The level label and the start text both come from the saved level number.
        labelLevel.text = Main.main.Player.SaveData.Level.ToString();

        // TextMeshPro's SetText inserts the level number into the localized "levelstart" format
        // string.
        LevelStartText.SetText(I2.Loc.LocalizationManager.GetTranslation("levelstart"), Main.main.Player.SaveData.Level);

        // Help stays blocked until the intro's final fade callback sets this.
        CanShowHelp = false;

        LevelStartText.gameObject.SetActive(true);
        LevelStartImage.gameObject.SetActive(true);

        // The image starts fully transparent and the text at zero scale, so the tweens below grow
        // and fade them in.
        LevelStartImage.color = new Color(LevelStartImage.color.r, LevelStartImage.color.g, LevelStartImage.color.b, 0);
        LevelStartText.transform.localScale = new Vector3(0, 0, 1);

        // Intro timeline: after 0.5 s the text grows to full size over 1 s with an overshoot, and
        // the image fades to 0.4 alpha over 0.3 s. From 0.8 s the image's alpha yoyos toward 0.2
        // without end. Meanwhile the image spins 180 degrees every 2.5 s and pulses to 0.9 scale,
        // both endlessly.
        LevelStartText.transform.DOScale(Vector3.one, 1).SetDelay(0.5f).SetEase(Ease.OutBack);
        LevelStartImage.transform.DOLocalRotate(new Vector3(0, 0, 180), 2.5f, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental).SetRelative().SetEase(Ease.Linear);
        DOTween.ToAlpha(() => LevelStartImage.color, x => LevelStartImage.color = x, 0.4f, 0.3f).SetDelay(0.5f);
        DOTween.ToAlpha(() => LevelStartImage.color, x => LevelStartImage.color = x, 0.2f, 1).SetDelay(0.8f).SetLoops(-1, LoopType.Yoyo);
        LevelStartImage.transform.DOScale(Vector3.one * 0.9f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        // At 2.5 s the text shrinks back to zero and is then deactivated.
        LevelStartText.transform.DOScale(new Vector3(0, 0, 1), 1).SetDelay(2.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            LevelStartText.gameObject.SetActive(false);
        });
        // This fade ends about 3.5 s after Start. Only then do Playing and CanShowHelp turn on,
        // which starts the end checks, the timers and the help.
        DOTween.ToAlpha(() => LevelStartImage.color, x => LevelStartImage.color = x, 0, 1).SetDelay(2.5f).OnComplete(() =>
        {
            LevelStartImage.gameObject.SetActive(false);
            Playing = true;
            CanShowHelp = true;
        });
        // One immediate call fills the labels before the first physics step. Since CanShowHelp is
        // false here, no timer advances and no help runs.
        FixedUpdate();
    }

    public void Hide()
    {
    }

    public void Show()
    {
        FadeIn();
    }

    void FadeIn()
    {
        Board.board.FadeIn();
    }



    public void RestartLevel()
    {
        // Keeps MasterAudio's dynamically created sound groups from being removed when the scene
        // changes, since the level scene is loaded again.
        SoundGroudCreator.removeGroupsOnSceneChange = false;

        // The board fades out, then the "level" scene is reloaded through LoadingScreen.
        Board.board.FadeOut();


        LoadingScreen.LoadLevel("level");
    }

    public void BackToMap()
    {
        // Open modals are closed before the map loads. Map below does the same; MainMenu closes
        // nothing.
        Dialogs.CloseModals();
        LoadingScreen.LoadLevel("map");
    }

    public void Menu()
    {
        Dialogs.ShowDialog(formMenu);
    }

    public void Options()
    {
        Dialogs.ShowDialog(Main.main.formOptions);
    }







    public void QuitGame()
    {
        Dialogs.ShowDialog(Main.main.formQuitGame);
    }
    public void Map()
    {
        Dialogs.CloseModals();
        LoadingScreen.LoadLevel("map");
    }

    public void MainMenu()
    {
        LoadingScreen.LoadLevel("mainmenu");
    }




    /// <summary>
    /// Returns true only when the current level equals Level and the power-up's tag is not yet in
    /// SaveData.Help. The tag is the save entry's PowerUp value as a string. On that path it
    /// records the tag and activates the power-up's button on LevelPowerUpBar. It then calls
    /// SetBlockedUITickCount(2) and shows the unlock form with textTag. Callers in CheckHelp also
    /// require the power-up to be Unlocked first.
    /// </summary>
    public bool CheckNeedUnlock(int Level, LevelPowerUps PowerUp, string textTag)
    {
        if (Main.main.Player.SaveData.Level == Level)
        {
            if (!Main.main.Player.SaveData.Help.Contains(Main.main.Player.GetPowerUpSave(PowerUp).PowerUp.ToString()))
            {
                Main.main.Player.SaveData.Help.Add(Main.main.Player.GetPowerUpSave(PowerUp).PowerUp.ToString());

                LevelPowerUpBar.instance.GetPowerUp(PowerUp).gameObject.SetActive(true);
                Main.main.SetBlockedUITickCount(2);
                formPowerUpUnlocked.Show(textTag, PowerUp, 0, 500);

                return true;
            }

        }

        return false;
    }


    void ShowArrowHelp(Vector3 _Pos, Vector2 _OffSet, Vector3 _Rotation)
    {
        // Adds 180 degrees around z to the given rotation, e.g. -90 becomes 90 and 0 becomes 180.
        ArrowHelp.Show(_Pos, _OffSet, _Rotation + new Vector3(0, 0, 180));
    }

    void HideArrowHelp()
    {
        // The arrow shrinks to zero over 0.1 s and is deactivated when the tween completes.
        ArrowHelp.transform.DOScale(Vector3.zero, 0.1f).SetEase(Ease.Linear).OnComplete(delegate ()
        {
            ArrowHelp.gameObject.SetActive(false);

        });
    }

    void HideHelpMask()
    {
        // The mask is activated, moved to y -2000 and has masking turned off. It is deactivated
        // after a 0.5 s delayed call.
        HelpMask.gameObject.SetActive(true);

        HelpMask.transform.position = new Vector3(0, -2000f, 0);
        HelpMask.GetComponent<ToJ.Mask>().isMaskingEnabled = false;

        DOVirtual.DelayedCall(0.5f, delegate ()
        {
            HelpMask.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Position and size are in the mask's anchored rect units, e.g. (-372, 40) and 300x200 for the
    /// first swap-mode step. Masking is switched on.
    /// </summary>
    public void ShowHelpMask(Vector2 _Pos, Vector2 _Size)
    {
        HelpMask.gameObject.SetActive(true);

        HelpMask.anchoredPosition = _Pos;
        HelpMask.sizeDelta = _Size;
        HelpMask.GetComponent<ToJ.Mask>().isMaskingEnabled = true;
    }

    /// <summary>
    /// Only Tags[0] is checked and recorded, while the whole array goes to formHelp.Show. A true
    /// result therefore happens once per tag per save, and it resets LastHelpTickCount so the next
    /// step waits over 2 seconds. It also calls AcabaZoom on the board camera. FirstHelp disables
    /// the form's Button component and shows BackgroudFirst. The last SetActive call leaves
    /// ShowHelp active only when FirstHelp is true.
    /// </summary>
    public bool CheckNeedShowHelp(string[] Tags, float X, float Y, System.Action onComplete, bool FirstHelp = false)
    {

        if (!Main.main.Player.SaveData.Help.Contains(Tags[0]))
        {
            Main.main.Player.SaveData.Help.Add(Tags[0]);
            formHelp.ShowHelp.gameObject.SetActive(!FirstHelp);
            formHelp.GetComponent<Button>().enabled = !FirstHelp;
            formHelp.ShowHelp.gameObject.SetActive(FirstHelp);
            formHelp.BackgroudFirst.gameObject.SetActive(FirstHelp);

            formHelp.Show(Tags, X, Y, onComplete);
            LastHelpTickCount = 0;
            BoardCamera.instance.AcabaZoom();
            return true;
        }

        return false;

    }


    /// <summary>
    /// Moves every token and its descendants back to the Board layer. GetComponentsInChildren
    /// includes the token's own transform but skips inactive children, which keep their layer.
    /// </summary>
    public void RemoveAllFromFrontLayer()
    {
        foreach (Token token in Board.board.TokenList)
        {
            token.gameObject.layer = LayerMask.NameToLayer("Board");
            foreach (Transform child in token.transform.GetComponentsInChildren<Transform>())
            {
                child.gameObject.layer = LayerMask.NameToLayer("Board");
            }
        }
    }


    /// <summary>
    /// Picks tutorial steps by saved level. Each case is an else-if chain in which
    /// CheckNeedShowHelp returns false for tags already seen, so later calls fall through to the
    /// next unseen step. Because each shown step resets the gap timer, steps appear one at a time
    /// at least 2 seconds apart. Levels without a case show nothing.
    /// </summary>
    public void CheckHelp()
    {
        if (Board.board && Board.board.isPlaying())
        {
            if (Main.main.Player.SaveData.ShowHelp && Dialogs.Modals.Count == 0 && PlayingTickCount > 1.0f && LastHelpTickCount > 2.0f)
            {

                switch (Main.main.Player.SaveData.Level)
                {


                    case 1:


                        // The first help on level 1 passes FirstHelp true. Its callback hides the
                        // mask and returns formHelp's own HelpTokens and their sprites to the
                        // Board layer.
                        if (CheckNeedShowHelp(new string[] { "help_swapmode" }, 212, 51, delegate
                        {
                            HideHelpMask();



                            foreach (Token token in formHelp.HelpTokens)
                            {

                                token.gameObject.layer = LayerMask.NameToLayer("Board");
                                token.tokenSprite.gameObject.layer = LayerMask.NameToLayer("Board");
                            }
                        }, true))
                        {
                            ShowHelpMask(new Vector2(-372.0f, 40.0f), new Vector2(300, 200));
                            // The board is put into its swap-mode help state, and ShowHint(false)
                            // is called while this step is showing.
                            Board.board.ShowingHelpSwapMode = true;
                            Board.board.ShowHint(false);
                        }
                        else if (CheckNeedShowHelp(new string[] { "help_gate_1" }, 0, 200, delegate
                        {
                            foreach (Token token in Board.board.TokenList)
                            {
                                if (token.Info.TipoToken == TipoToken.Gate)
                                {
                                    token.gameObject.layer = LayerMask.NameToLayer("Board");

                                    foreach (Transform child in token.transform.GetComponentsInChildren<Transform>())
                                    {
                                        child.gameObject.layer = LayerMask.NameToLayer("Board");
                                    }
                                }
                            }
                        }))
                        {
                            // Every Gate token and its descendants go to UIGlobal while the help
                            // is shown; the callback puts them back on Board.
                            foreach (Token token in Board.board.TokenList)
                            {
                                if (token.Info.TipoToken == TipoToken.Gate)
                                {
                                    token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");


                                    foreach (Transform child in token.transform.GetComponentsInChildren<Transform>())
                                    {
                                        child.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                                    }
                                }
                            }
                        }
                        else if (Board.board.Statistics.Movements >= 2 && CheckNeedShowHelp(new string[] { "help_chest" }, 0, 200, delegate
                        {
                            foreach (Token token in Board.board.TokenList)
                            {
                                if (token.Info.TipoToken == TipoToken.LevelItem)
                                {
                                    token.gameObject.layer = LayerMask.NameToLayer("Board");


                                    foreach (Transform child in token.transform.GetComponentsInChildren<Transform>())
                                    {
                                        child.gameObject.layer = LayerMask.NameToLayer("Board");
                                    }
                                }
                            }
                            HelpMaskToFollow = null;
                            HideHelpMask();
                        }))
                        {
                            // ToShow ends up as the last LevelItem token in TokenList. The mask is
                            // placed at its position and then follows it each step.
                            Token ToShow = null;

                            foreach (Token token in Board.board.TokenList)
                            {
                                if (token.Info.TipoToken == TipoToken.LevelItem)
                                {
                                    ToShow = token;
                                    token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");


                                    foreach (Transform child in token.transform.GetComponentsInChildren<Transform>())
                                    {
                                        child.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                                    }
                                }
                            }
                            ShowHelpMask(ToShow.transform.position, new Vector2(200, 200));
                            HelpMaskToFollow = ToShow;
                            // Overrides the world position with the token's position passed
                            // through Translate(0, -150, 0).
                            HelpMask.transform.position = ToShow.transform.position.Translate(0, -150, 0);

                        }
                        else if (Board.board.Statistics.Movements >= 6 && CheckNeedShowHelp(new string[] { "help_taskbar" }, 50, 0, delegate
                        {
                            HideHelpMask();
                            HideArrowHelp();
                        }))
                        {
                            ShowHelpMask(new Vector2(250.0f, 352.0f), new Vector2(665, 180));

                            ShowArrowHelp(new Vector3(300, 230, 0), new Vector2(0, 50), new Vector3(0, 0, -90));
                        }

                        break;

                    case 2:

                        // Key1 and Lock1 tokens are raised to UIGlobal together. The callback
                        // returns them to Board and hides the mask and arrow.
                        if (CheckNeedShowHelp(new string[] { "help_keylock" }, -80, -80, delegate
                        {
                            foreach (Token token in Board.board.TokenList)
                            {
                                if (token.Info.TipoToken == TipoToken.Key1 || token.Info.TipoToken == TipoToken.Lock1)
                                {
                                    token.gameObject.layer = LayerMask.NameToLayer("Board");


                                    foreach (Transform child in token.transform.GetComponentsInChildren<Transform>())
                                    {
                                        child.gameObject.layer = LayerMask.NameToLayer("Board");
                                    }
                                }


                                HideHelpMask();
                                HideArrowHelp();
                            }
                        }))
                        {
                            foreach (Token token in Board.board.TokenList)
                            {
                                if (token.Info.TipoToken == TipoToken.Key1 || token.Info.TipoToken == TipoToken.Lock1)
                                {
                                    token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");

                                    foreach (Transform child in token.transform.GetComponentsInChildren<Transform>())
                                    {
                                        child.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                                    }
                                }
                            }

                            ShowHelpMask(new Vector2(-22.0f, 338.0f), new Vector2(200, 200));

                            // A rotation of 0 becomes 180 after ShowArrowHelp adds its half turn.
                            ShowArrowHelp(new Vector3(0, 250, 0), new Vector2(50, 0), new Vector3(0, 0, 0));
                        }
                        else if (Board.board.Statistics.Movements >= 4)
                        {

                            // After 4 movements, challenge mode gets help_moves and timed mode
                            // gets help_time. Relaxed gets neither. Both steps use the same mask
                            // and arrow placement.
                            if (Main.main.Player.SaveData.GameMode == GameMode.gmChallenge && CheckNeedShowHelp(new string[] { "help_moves" }, 40, 0, delegate
                            {
                                HideHelpMask();
                                HideArrowHelp();
                            }))
                            {
                                ShowHelpMask(new Vector2(-338.0f, 348.0f), new Vector2(240, 162));

                                ShowArrowHelp(new Vector3(-318, 235, 0), new Vector2(0, 50), new Vector3(0, 0, -90));
                            }
                            else if (Main.main.Player.SaveData.GameMode == GameMode.gmTimed && CheckNeedShowHelp(new string[] { "help_time" }, 40, 0, delegate
                            {
                                HideHelpMask();
                                HideArrowHelp();
                            }))
                            {
                                ShowHelpMask(new Vector2(-338.0f, 348.0f), new Vector2(240, 162));

                                ShowArrowHelp(new Vector3(-318, 235, 0), new Vector2(0, 50), new Vector3(0, 0, -90));
                            }


                        }

                        break;


                    case 3:

                        // The star step waits for 6 movements and also toggles LevelScore's hint,
                        // which its callback hides again.
                        if (Board.board.Statistics.Movements >= 6 && CheckNeedShowHelp(new string[] { "help_stars" }, 50, 0, delegate
                        {
                            LevelScore.instance.HideHint();
                            HideHelpMask();
                            HideArrowHelp();
                        }))
                        {
                            LevelScore.instance.ShowHint();
                            ShowHelpMask(new Vector2(-535.0f, 0.0f), new Vector2(170, 750));

                            // A rotation of 360 becomes 540 once ShowArrowHelp adds 180.
                            ShowArrowHelp(new Vector3(-370, 21, 0), new Vector2(-50, 0), new Vector3(0, 0, 360));
                        }

                        break;



                    case 4:

                        // help_bigrock shows first. help_item_powerup waits until QuebrouBigRock
                        // is set, and after both the wand unlock can run.
                        if (CheckNeedShowHelp(new string[] { "help_bigrock" }, 0, -212, delegate
                        {
                            HideHelpMask();
                            HideArrowHelp();
                        }))
                        {
                            ShowHelpMask(new Vector2(-32.0f, 275.0f), new Vector2(300, 300));
                            ShowArrowHelp(new Vector3(-35, 280, 0), new Vector2(0, -50), new Vector3(0, 0, 90));
                        }
                        else if (Board.board.Statistics.QuebrouBigRock && CheckNeedShowHelp(new string[] { "help_item_powerup" }, 0, -212, delegate
                        {
                            HideHelpMask();
                            HideArrowHelp();
                        }))
                        {
                            ShowHelpMask(new Vector2(-32.0f, 275.0f), new Vector2(300, 300));
                            ShowArrowHelp(new Vector3(-35, 280, 0), new Vector2(0, -50), new Vector3(0, 0, 90));
                        }
                        else if (Main.main.Player.GetPowerUpSave(LevelPowerUps.Wand).Unlocked && CheckNeedUnlock(4, LevelPowerUps.Wand, "help_wand"))
                        {
                        }

                        break;




                    case 6:

                        if (CheckNeedShowHelp(new string[] { "help_chain_1" }, -30, -200, delegate
                        {
                            foreach (Token token in Board.board.TokenList)
                            {
                                // Chain tokens are picked by PresoPattern rather than by
                                // TipoToken.
                                if (token.PresoPattern == TabObstacle.Chain)
                                {
                                    token.gameObject.layer = LayerMask.NameToLayer("Board");


                                    foreach (Transform child in token.transform.GetComponentsInChildren<Transform>())
                                    {
                                        child.gameObject.layer = LayerMask.NameToLayer("Board");
                                    }
                                }
                            }


                            HideHelpMask();
                        }))
                        {
                            ShowHelpMask(new Vector2(-5.0f, 275.0f), new Vector2(450, 300));
                            foreach (Token token in Board.board.TokenList)
                            {
                                if (token.PresoPattern == TabObstacle.Chain)
                                {
                                    token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");


                                    foreach (Transform child in token.transform.GetComponentsInChildren<Transform>())
                                    {
                                        child.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                                    }
                                }
                            }
                        }


                        break;

                    case 8:
                        // The level argument repeats the case value, so CheckNeedUnlock's level
                        // test passes; the same holds for cases 12 and 16.
                        if (Main.main.Player.GetPowerUpSave(LevelPowerUps.Hammer).Unlocked && CheckNeedUnlock(8, LevelPowerUps.Hammer, "help_hammer"))
                        {
                        }

                        break;


                    case 12:
                        if (Main.main.Player.GetPowerUpSave(LevelPowerUps.Whirlwind).Unlocked && CheckNeedUnlock(12, LevelPowerUps.Whirlwind, "help_whirlwind"))
                        {
                        }


                        break;


                    case 16:
                        if (Main.main.Player.GetPowerUpSave(LevelPowerUps.Lightning).Unlocked && CheckNeedUnlock(16, LevelPowerUps.Lightning, "help_lightning"))
                        {
                        }
                        break;




                    case 14:

                        // Rock tokens are highlighted, and the callback hides the mask and returns
                        // them to Board.
                        if (CheckNeedShowHelp(new string[] { "help_stone_1" }, -75, -167, delegate
                        {
                            HideHelpMask();


                            foreach (Token token in Board.board.TokenList)
                            {
                                if (token.Info.TipoToken == TipoToken.Rock)
                                {
                                    token.gameObject.layer = LayerMask.NameToLayer("Board");


                                    foreach (Transform child in token.transform.GetComponentsInChildren<Transform>())
                                    {
                                        child.gameObject.layer = LayerMask.NameToLayer("Board");
                                    }
                                }
                            }


                        }))
                        {
                            ShowHelpMask(new Vector2(267.0f, 309.0f), new Vector2(600, 600));




                            foreach (Token token in Board.board.TokenList)
                            {
                                if (token.Info.TipoToken == TipoToken.Rock)
                                {
                                    token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");


                                    foreach (Transform child in token.transform.GetComponentsInChildren<Transform>())
                                    {
                                        child.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                                    }
                                }
                            }
                        }


                        break;

                    case 31:

                        if (CheckNeedShowHelp(new string[] { "help_ice_1" }, 0, -145, delegate
                        {
                            foreach (Token token in Board.board.TokenList)
                            {
                                // Only ice tokens whose world y is above 0 are returned to Board.
                                // The same test decides which ones were raised when the step was
                                // shown.
                                if (token.PresoPattern == TabObstacle.Ice && token.transform.position.y > 0)
                                {
                                    token.gameObject.layer = LayerMask.NameToLayer("Board");
                                    foreach (Transform child in token.transform.GetComponentsInChildren<Transform>())
                                    {
                                        child.gameObject.layer = LayerMask.NameToLayer("Board");
                                    }
                                }
                            }
                        }))
                        {
                            foreach (Token token in Board.board.TokenList)
                            {
                                if (token.PresoPattern == TabObstacle.Ice && token.transform.position.y > 0)
                                {
                                    token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                                    foreach (Transform child in token.transform.GetComponentsInChildren<Transform>())
                                    {
                                        child.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                                    }
                                }
                            }
                        }
                        break;

                    case 50:
                        // Metal tokens are raised to UIGlobal under a 600x600 mask; the callback
                        // hides the mask and lowers them again.
                        if (CheckNeedShowHelp(new string[] { "help_metal_1" }, -36, 240, delegate
                        {
                            HideHelpMask();


                            foreach (Token token in Board.board.TokenList)
                            {
                                if (token.Info.TipoToken == TipoToken.Metal)
                                {
                                    token.gameObject.layer = LayerMask.NameToLayer("Board");


                                    foreach (Transform child in token.transform.GetComponentsInChildren<Transform>())
                                    {
                                        child.gameObject.layer = LayerMask.NameToLayer("Board");
                                    }
                                }
                            }


                        }))
                        {
                            ShowHelpMask(new Vector2(0.0f, -390.0f), new Vector2(600, 600));




                            foreach (Token token in Board.board.TokenList)
                            {
                                if (token.Info.TipoToken == TipoToken.Metal)
                                {
                                    token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");


                                    foreach (Transform child in token.transform.GetComponentsInChildren<Transform>())
                                    {
                                        child.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                                    }
                                }
                            }
                        }
                        break;



                }
            }
        }
    }



}
