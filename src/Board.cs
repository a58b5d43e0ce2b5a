/*
 * Runs a grid-based tile-matching board as one MonoBehaviour, published through the static board
 * field for other classes to reach. NewBoard spawns pooled BoardTab cells into Tabs. CreateBorders
 * and CreateSpawn decorate and mark those cells, StartBoard fills them, and StartGame clears
 * ready-made triples and switches to playing, so Tabs must exist before any of these run. While
 * playing, Update reads input, grows tokens from ImpList, shows hints, reshuffles when no move
 * exists and detects completion, and the CheckQuedasCombinacoes coroutine drops tokens and
 * resolves matches every 0.1 seconds. Completion passes from bsCompletedWaitFinish to
 * LevelCompleted, which fades the board, logs statistics and opens the completion dialog.
 */
using System;

using DarkTonic.MasterAudio;
using DG.Tweening;
using System.IO;
using PathologicalGames;
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.U2D;
using UnityEngine.Analytics;

/// <summary>
/// Awake has to run before every other method here, because it creates Statistics, fills Sprites
/// and sets the static reference that the rest of the class reads.
/// </summary>
public class Board : MonoBehaviour
{
    /// <summary>
    /// Awake assigns this field, so a second Board would replace the reference in its own Awake.
    /// Several methods read shared state through it as well as through this.
    /// </summary>
    public static Board board;

    [Header("Editor")]
    public SpriteAtlas SpriteAtlas;
    /// <summary>
    /// Filled in Awake with the "(Clone)" suffix stripped from each name, so lookups by plain
    /// sprite name match. Lookups are linear scans that return null when no name matches.
    /// </summary>
    public Sprite[] Sprites;

    /// <summary>
    /// Used for the raycasts made from screen input. Together with InterfaceCamera it converts
    /// positions through viewport space.
    /// </summary>
    public Camera BoardCamera;
    public Camera InterfaceCamera;
    /// <summary>
    /// LoadBackground destroys every child of this camera and then parents the new background
    /// prefab under it at local zero.
    /// </summary>
    public Camera CameraBackground;

    [Header("Config")]
    public BoardConfiguration Configuration;
    public float AparecendoSpeed = 8;
    public bool SpawnActive = true;

    public BoardEditor Editor;
    
    public string _Background;

    public string Background { get { return _Background; } set { _Background = value; } }

    [Header("Runtime")]
    public GameObject Foco;
    /// <summary>
    /// Starts at bsShowing. isPlaying treats bsPlaying and bsCompletedWaitFinish alike, so input,
    /// growth and the drop and match coroutine keep running during the finishing phase.
    /// </summary>
    public BoardStatus Status = BoardStatus.bsShowing;

    /// <summary>
    /// Countdown that FezMovimentoValido decrements only while ImpList has entries. When it reaches
    /// zero and the other conditions hold, Update refills it from the difficulty and calls
    /// CresceImp.
    /// </summary>
    public int MovementsToGrowImp = 1;

    /// <summary>
    /// Read by ShowHint, EstaTudoRealmenteParado and the end of FazShuffle. Start clears it, so it
    /// only holds tokens registered after that.
    /// </summary>
    public List<Token> TokenList = new List<Token>();
    /// <summary>
    /// Its count gates growth against TotalTokensLivres, and CresceImp picks its candidates from
    /// it.
    /// </summary>
    public List<Token> ImpList = new List<Token>();
    public List<Token> LevelItemsList = new List<Token>();

    /// <summary>
    /// Seconds that accumulate only while bsPlaying with no modal open and no UI block. Above 10,
    /// with hints enabled, Update shows a hint and resets the count to 0.
    /// </summary>
    public float HintTickCount = 0;
    /// <summary>
    /// Grows only while ParadoTickCount exceeds 0.2 and is otherwise reset to 0. Above 2 it lets
    /// Update run the no-move check. FazShuffle and its closing tween set it to negative values.
    /// </summary>
    public float CheckNoMoreMoves = 0;

    public BoardInfo Info;

    /// <summary>
    /// Created in NewBoard, and Update calls Completed() on it every playing frame, so NewBoard
    /// must run before the board is playing. LevelItems below follows the same rule.
    /// </summary>
    public BoardObjectives Objectives = null;
    public BoardLevelItems LevelItems = null;
    /// <summary>
    /// Created in Awake. Update, the coroutine and the completion code all read or write its
    /// counters.
    /// </summary>
    public BoardStatistics Statistics = null;

    public Token TokenEmFoco;
    /// <summary>
    /// Passed by reference into the Token touch handlers, which may set or clear it. CheckFingers
    /// compares the token hit on mouse release against it. TokenTouch2 serves only a second finger.
    /// </summary>
    public Token TokenTouch1 = null;
    public Token TokenTouch2 = null;
    /// <summary>
    /// The last token under the pointer. The hover branch only calls OnTokenTouchEnter when this
    /// changes, so moving within one token does not repeat the call.
    /// </summary>
    public Token TokenMouseOver = null;
    public int SpawnLevelItemMinSpawn = 4;
    /// <summary>
    /// The coroutine advances it by one Time.fixedDeltaTime per pass, whatever real time the
    /// 0.1-second wait took.
    /// </summary>
    public float LastLevelItemTickCount = 0;
    /// <summary>
    /// Whenever it passes 3 seconds, Update resets Statistics.BonusMultiplier to 1 and sets this
    /// back to 0.
    /// </summary>
    public float BonusMultiplierTickCount = 0;

    public Transform cachedTrasnform = null;
    public GameObject[] taskButtons = null;

    /// <summary>
    /// During bsCompletedWaitFinish it gates the finish. At 0.5 or more the zoom ends and the final
    /// power-ups explode, and at 1.0 or more with no modal the level completes.
    /// ExplodePowerUpsFinais and the bonus coroutine keep setting it back to -1 or 0, which holds
    /// the finish until they stop.
    /// </summary>
    public float LastMovementTickCount = 0;
    public float LastSpawnTickCount = 0;
    /// <summary>
    /// Grows every frame. Update needs it above 0.2 to grow tokens and to accumulate
    /// CheckNoMoreMoves, and above 0.5 to run the no-move check. It is set to 0 when tokens are
    /// still settling and to -3 by FazShuffle.
    /// </summary>
    public float ParadoTickCount = 0;
     
    /// <summary>
    /// ImpList may grow only while its count is below 70 percent of this value. For example, with
    /// 40 here growth stops once ImpList holds 28 tokens.
    /// </summary>
    public int TotalTokensLivres = 0;

    /// <summary>
    /// In editor mode Start loads the background; otherwise it locks all four keys. CreateBorders
    /// also gives invisible or locked tabs the tab_grid sprite in this mode.
    /// </summary>
    public bool EditorMode = false;
    public bool ShowingHelpSwapMode = false;

    /// <summary>
    /// True from the start of FazShuffle until its fade-out tween completes. While set, the no-move
    /// check cannot start a second shuffle.
    /// </summary>
    bool FazendoShuffle = false;

    /// <summary>
    /// Indexed [column, row], and NewBoard sizes it TotalColunas by TotalLinhas. Tokens fall toward
    /// higher row indices, since drops move a token to row + 1.
    /// </summary>
    public BoardTab[,] Tabs { get; set; }
   
    public BoardTab TabFocused = null;

    [Header("Touch")]
    Ray ray;
    RaycastHit hit;

    public Token TouchedToken = null;

    /// <summary>
    /// Stored with the power-up offset already added, so the hover branch compares like with like
    /// and raycasts again only once the offset pointer has moved.
    /// </summary>
    Vector3 LastMousePosition;

    [Header("KeyLock")]
    public Token Key1 = null;
    public Token Key2 = null;
    public Token Key3 = null;
    public Token Key4 = null;

    public Token Lock1 = null;
    public Token Lock2 = null;
    public Token Lock3 = null;
    public Token Lock4 = null;

    /// <summary>
    /// Outside editor mode, Start sets all four of these flags to true.
    /// </summary>
    public bool Key1Locked = false;
    public bool Key2Locked = false;
    public bool Key3Locked = false;
    public bool Key4Locked = false;  

    /// <summary>
    /// Set on a mouse press that touches a token other than TokenTouch1, so releasing that same
    /// press does not send a second OnTokenTouch. Cleared on any frame the button is not held.
    /// </summary>
    bool AcabouSelectionarToken = false;

    /// <summary>
    /// Refill values for MovementsToGrowImp. Casual difficulty waits 2 counted moves between
    /// growths and every other difficulty waits 1.
    /// </summary>
    public const int MovementsToGrowImpCasual = 2;
    public const int MovementsToGrowImpExpert = 1;

    /// <summary>
    /// Sets the static reference, creates Statistics for Update and the coroutine, and loads
    /// Sprites. AvailableTokens is replaced with a new empty list, discarding anything it held
    /// before.
    /// </summary>
    public void Awake()
    {
        board = this;
        Info.AvailableTokens = new List<string>();

        Statistics = new BoardStatistics();
        cachedTrasnform = transform;
   
        // SpriteAtlas.GetSprites returns clones whose names end in "(Clone)", which the loop below
        // strips so names match the lookups.
        Sprites = new Sprite[SpriteAtlas.spriteCount];
        SpriteAtlas.GetSprites(Sprites);

        foreach (Sprite sprite in Sprites)
        {
            sprite.name = sprite.name.Replace("(Clone)", "");
        }
    }

    void Start()
    {
        if(EditorMode)
        {
            LoadBackground();
        }
        else
        {
            Key1Locked = Key2Locked = Key3Locked = Key4Locked = true;
        }

        TokenList.Clear();

        // Main.main and its save data must already exist when Start runs, because the difficulty
        // is read from them here.
        MovementsToGrowImp = Main.main.Player.SaveData.Difficulty == Difficulty.Casual ? MovementsToGrowImpCasual : MovementsToGrowImpExpert;
    }

    public void LoadBackground()
    {
        // Uses DestroyImmediate because Destroy defers removal until the end of the frame, so
        // childCount would never drop and this loop would not end.
        while(CameraBackground.transform.childCount > 0)
        {
            DestroyImmediate(CameraBackground.transform.GetChild(0).gameObject);
        }

        // The prefab path is "Prefabs/Backgrounds/bk" followed by Info.Background. A missing
        // prefab makes Resources.Load return null, and Instantiate then throws.
        GameObject background = (GameObject)Instantiate(Resources.Load("Prefabs/Backgrounds/bk" + Info.Background));
        background.transform.parent = CameraBackground.transform;
        background.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Per-frame driver. Timers advance first. While isPlaying, input, growth, hints, the no-move
    /// shuffle and the completion test then run in that order. The finishing phase is handled last,
    /// including in the frame the level was just completed.
    /// </summary>
    void Update()
    {
        LastMovementTickCount += Time.deltaTime;
        ParadoTickCount += Time.deltaTime;
        BonusMultiplierTickCount += Time.deltaTime;

        if (BonusMultiplierTickCount > 3)
        {
            Statistics.BonusMultiplier = 1;
            BonusMultiplierTickCount = 0;
        }

        if (isPlaying())
        {
            LastSpawnTickCount += Time.deltaTime;

            CheckFingers();

            // Growth needs the countdown spent, ParadoTickCount of at least 0.2 and ImpList below
            // 70 percent of TotalTokensLivres. The countdown is refilled before CresceImp runs, so
            // a call that finds no token able to grow still uses it up.
            if(MovementsToGrowImp <= 0 && ParadoTickCount >= 0.2 && ImpList.Count < TotalTokensLivres * 0.7f)
            {
                MovementsToGrowImp = Main.main.Player.SaveData.Difficulty == Difficulty.Casual ? MovementsToGrowImpCasual : MovementsToGrowImpExpert;

                CresceImp();
            }

            // The hint and no-move timers only advance with no modal dialog open and no UI block,
            // so neither fires behind a dialog or during the 4.5-second block that FazShuffle
            // sets.
            if (Status == BoardStatus.bsPlaying && Dialogs.Modals.Count == 0 && Main.main.BlockedUITickCount <= 0)
            {
                HintTickCount += Time.deltaTime;

                if (ParadoTickCount > 0.2)
                {
                    CheckNoMoreMoves += Time.deltaTime;
                }
                else
                {
                    CheckNoMoreMoves = 0;
                }

                // Play time starts counting only after the first move, which also holds back the
                // no-move check below.
                if (Statistics.Movements >= 1)
                {
                    Statistics.TimePlaying += Time.deltaTime;
                }
            }

            // In the editor, pressing H forces a hint regardless of the timer or the player's
            // setting. Either way the hint timer restarts.
            if ((HintTickCount > 10 && Main.main.Player.SaveData.ShowHint == true) || (Application.isEditor && Input.GetKeyDown(KeyCode.H)))
            {
                ShowHint();

                HintTickCount = 0;
            }

            // Runs only after CheckNoMoreMoves passes 2, with ParadoTickCount above 0.5, no
            // shuffle running and more than 5 seconds of TimePlaying. That play time only builds
            // up here after the first move.
            if (CheckNoMoreMoves > 2 && ParadoTickCount > 0.5f && !FazendoShuffle && Statistics.TimePlaying > 5.0f)
            {
                // If any token is still settling, ParadoTickCount restarts from 0 and the early
                // return also skips the completion test and the finishing phase for this frame.
                if (EstaTudoRealmenteParado() == false)
                {
                    ParadoTickCount = 0;

                    return;
                }

                // ShowHint(true) only searches for a move. When none is found, every eligible
                // token is shuffled with none removed, starting from the origin, and the
                // no-valid-moves label scales in over 1 second. A second tween, delayed 3 seconds,
                // scales it out and deactivates it.
                if (!ShowHint(true))
                {
                    FazShuffle(0, Vector3.zero);

                    MasterAudio.PlaySound("sfx_power_tornado");

                    LevelInterface.instance.labelNoValidMoves.gameObject.SetActive(true);
                    LevelInterface.instance.labelNoValidMoves.transform.localScale = new Vector3(0, 0, 1);

                    LevelInterface.instance.labelNoValidMoves.transform.DOScale(Vector3.one, 1.0f).SetEase(Ease.OutBack);
                    LevelInterface.instance.labelNoValidMoves.transform.DOScale(new Vector3(0, 0, 1), 1.0f).SetEase(Ease.InBack).SetDelay(3.0f).OnComplete(() => {
                        LevelInterface.instance.labelNoValidMoves.gameObject.SetActive(false);
                    });
                }

                CheckNoMoreMoves = 0;
            }

            // Completion needs both objective sets done, bsPlaying, no UI block and the
            // power-up-unlocked form hidden. Switching to bsCompletedWaitFinish makes this block
            // run only once.
            if (Objectives.Completed() && LevelItems.Completed() && Status == BoardStatus.bsPlaying && Main.main.BlockedUITickCount <= 0 && !LevelInterface.instance.formPowerUpUnlocked.gameObject.activeSelf)
            {
                Status = BoardStatus.bsCompletedWaitFinish;

                JustCompletedEvents();
            }
        }

        if (Status == BoardStatus.bsCompletedWaitFinish)
        {
            // Every frame in this phase with the timer at 0.5 or more calls AcabaZoom and starts
            // another ExplodePowerUpsFinais. Those coroutines skip tokens already Morrendo, and
            // each kill pushes the timer back to -1.
            if (LastMovementTickCount >= 0.5f)
            {
                global::BoardCamera.instance.AcabaZoom();

                StartCoroutine(ExplodePowerUpsFinais());
            }

            // LevelCompleted changes the status away from bsCompletedWaitFinish, so this branch
            // completes the level only once.
            if ((LastMovementTickCount >= 1.0f && Dialogs.Modals.Count <= 0))
            {
                LevelInterface.instance.PlayingTickCount = 0;
                LevelInterface.instance.LastHelpTickCount = 0;

                LevelInterface.instance.CheckHelp();

                LevelCompleted();
            }
        }
    }

    /// <summary>
    /// Kills each unblocked, not-yet-dying power-up on the board, 0.05 seconds apart. Each kill
    /// sets LastMovementTickCount to -1, so the level completes no sooner than 2 seconds after the
    /// last kill, the time it takes to climb from -1 to 1.0.
    /// </summary>
    IEnumerator ExplodePowerUpsFinais()
    {
        foreach (BoardTab Tab in Tabs)
        {
            if (Tab.Token != null)
            {
                // This relies on PowerUp01 to PowerUp03B being consecutive in the enum. A type
                // declared between them would also count as a power-up here.
                if (Tab.Token.Info.TipoToken >= TipoToken.PowerUp01 && Tab.Token.Info.TipoToken <= TipoToken.PowerUp03B && !Tab.Token.Blocked && !Tab.Token.Morrendo)
                {
                    Tab.Token.Mata();

                    LastMovementTickCount = -1;

                    yield return new WaitForSeconds(0.05f);
                }
            }
        }

        yield return null;
    }

    /// <summary>
    /// Frees a BigRock-pattern token only when all eight neighbour tabs exist and none holds the
    /// Bigrock piece checked for that side: 04 left, 05 right, 02 top, 07 down, 01 top-left, 03
    /// top-right, 06 down-left and 08 down-right. A tab missing any neighbour fails its check and
    /// is never freed here.
    /// </summary>
    public void UpdateBigRockBorders()
    {
        for (int col = 0; col < Info.TotalColunas; col++)
        {
            for (int row = 0; row < Info.TotalLinhas; row++)
            {
                BoardTab Tab = Tabs[col, row];

                if (Tab.Token && Tab.Token.PresoPattern == TabObstacle.BigRock)
                {
                    if (Tab.Left && (Tab.Left.Token == null || Tab.Left.Token.Info.TipoToken != TipoToken.Bigrock_04))
                    {
                        if (Tab.Right && (Tab.Right.Token == null || Tab.Right.Token.Info.TipoToken != TipoToken.Bigrock_05))
                        {
                            if (Tab.Top && (Tab.Top.Token == null || Tab.Top.Token.Info.TipoToken != TipoToken.Bigrock_02))
                            {
                                if (Tab.Down && (Tab.Down.Token == null || Tab.Down.Token.Info.TipoToken != TipoToken.Bigrock_07))
                                {
                                    if (Tab.TopLeft && (Tab.TopLeft.Token == null || Tab.TopLeft.Token.Info.TipoToken != TipoToken.Bigrock_01))
                                    {
                                        if (Tab.TopRight && (Tab.TopRight.Token == null || Tab.TopRight.Token.Info.TipoToken != TipoToken.Bigrock_03))
                                        {
                                            if (Tab.DownLeft && (Tab.DownLeft.Token == null || Tab.DownLeft.Token.Info.TipoToken != TipoToken.Bigrock_06))
                                            {
                                                if (Tab.DownRight && (Tab.DownRight.Token == null || Tab.DownRight.Token.Info.TipoToken != TipoToken.Bigrock_08))
                                                {
                                                    // The rock pulses to 1.1 scale and back over 0.6
                                                    // seconds, two 0.3-second yoyo loops. The break
                                                    // effect, the sound, clearing PresoPattern and
                                                    // setting QuebrouBigRock all happen only in the
                                                    // completion callback.
                                                    Tab.Token.Rock.transform.DOScale(Vector3.one * 1.1f, 0.3f).SetEase(Ease.OutBounce).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
                                                    {
                                                        PoolManager.Pools["BoardItems"].Spawn("rock_break_middle", Tab.Token.transform.position, Quaternion.identity);
                                                        Tab.Token.Rock.color = Color.white;
                                                        Tab.Token.Rock.gameObject.SetActive(false);
                                                        Tab.Token.PresoPattern = TabObstacle.None;
                                                        MasterAudio.PlaySound("sfx_rock_break");

                                                        board.Statistics.QuebrouBigRock = true;
                                                    });
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    void JustCompletedEvents()
    {
        // Leftover and used figures are stored as integers, with TimePlaying truncated. For
        // example, a 120-second limit with 47.8 seconds played gives 73 left and 47 used.
        Statistics.MovementsLeftOnLevelCompleted = Info.MovementsLimit - Statistics.Movements;
        Statistics.MovementsOnLevelCompleted = Statistics.Movements;
        Statistics.TimeLeftOnLevelCompleted = Info.TimeLimit - (int)Statistics.TimePlaying;
        Statistics.TimeOnLevelCompleted = (int)Statistics.TimePlaying;

        // Leftover moves are a challenge-mode figure: only there are they paid and turned into power-ups.
        if (Main.main.Player.SaveData.GameMode == GameMode.gmChallenge)
            StartCoroutine(GenerateBonusPowerUpFromRemainingMovesLevelCompleted());
    }

    /// <summary>
    /// Turns each leftover move into a bonus power-up. Each pass raises Movements by one until it
    /// reaches MovementsLimit and tries up to 11 random tokens for a plain, unblocked, settled one.
    /// It then blocks that token and animates a BonusPowerUp to it. LastMovementTickCount is held
    /// at 0 throughout so the finishing phase waits.
    /// </summary>
    public IEnumerator GenerateBonusPowerUpFromRemainingMovesLevelCompleted()
    {
        LastMovementTickCount = 0;

        // Spawns a score effect of 500 per leftover move, for example 3000 for 6 moves, unless
        // extra moves were bought.
        if (board.Statistics.BoughtExtraMoves == false)
        {
            ScoreEffect.Spawn((board.Info.MovementsLimit - board.Statistics.Movements) * 500, LevelInterface.instance.MovesInterface.transform.position);
        }

        while (board.Statistics.Movements < board.Info.MovementsLimit)
        {
            LastMovementTickCount = 0;

            BonusPowerUp Bonus = PoolManager.Pools["BoardItems"].Spawn("BonusPowerUp", LevelInterface.instance.MovesInterface.transform.position, Quaternion.identity).GetComponent<BonusPowerUp>();
            Token te = RandomToken();

            for (int i = 0; (te == null || te.Blocked || te.Aparecendo || te.Caindo || te.Info.TipoToken != TipoToken.Token) && i < 10; i++)
            {
                te = RandomToken();
            }

            if (te)
            {
                te.SetBlocked("Bonus PowerUp");

                // Integer Random.Range excludes the maximum, so need is 0 to 4. PowerUp01 gets two
                // of the five outcomes (40 percent), and PowerUp03A, PowerUp03B and PowerUp02 get
                // 20 percent each.
                int need = UnityEngine.Random.Range(0, 5);

                TipoToken nextpowerup = TipoToken.PowerUp01;

                switch (need)
                {
                    case 0: case 1:
                        nextpowerup = TipoToken.PowerUp01;
                        Bonus.GetComponent<SpriteRenderer>().sprite = getTokenSprite("onboard_powerup_01");
                        break;

                    case 2:
                        nextpowerup = TipoToken.PowerUp03A;
                        Bonus.GetComponent<SpriteRenderer>().sprite = getTokenSprite("onboard_powerup_03a");
                        break;

                    case 3:
                        nextpowerup = TipoToken.PowerUp03B;
                        Bonus.GetComponent<SpriteRenderer>().sprite = getTokenSprite("onboard_powerup_03b");
                        break;

                    case 4:
                        nextpowerup = TipoToken.PowerUp02;
                        Bonus.GetComponent<SpriteRenderer>().sprite = getTokenSprite("onboard_powerup_02");
                        break;
                }

                Bonus.Animate(te, nextpowerup);
            }
            else
            {
                // When no suitable token is found, the spawned effect goes back to the pool. The
                // move is still counted below without a wait, so the loop keeps advancing toward
                // the limit.
                PoolManager.Pools["BoardItems"].Despawn(Bonus.transform);
            }

            board.Statistics.Movements++;
            board.LastMovementTickCount = 0;

            if(te)
            {
                // The 0.15-second gap only follows a pass that found a token.
                yield return new WaitForSeconds(0.15f);
            }
        }

        board.LastMovementTickCount = 0;

        yield return new WaitForSeconds(1.0f);
    }

    public Vector3 InterfaceToBoardPos(Vector3 position)
    {
        // Maps the point through viewport space so it lands on the same screen spot under the
        // other camera. The result sits at the same distance from the board camera as the input
        // was from the interface camera. BoardToInterfacePos below does the reverse.
        return board.BoardCamera.ViewportToWorldPoint(board.InterfaceCamera.WorldToViewportPoint(position));
    }

    public Vector3 BoardToInterfacePos(Vector3 position)
    {
        return board.InterfaceCamera.ViewportToWorldPoint(board.BoardCamera.WorldToViewportPoint(position));
    }

    public void OnEnable()
    {
        // Started by name because OnDisable stops it by name, and the string overload of
        // StopCoroutine only stops coroutines that were started with a string.
        StartCoroutine("CheckQuedasCombinacoes");
    }

    public void OnDisable()
    {
        StopCoroutine("CheckQuedasCombinacoes");
    }

    /// <summary>
    /// Loops for as long as the component is enabled, every 0.1 seconds. Drops run before matches,
    /// so matching sees tokens already moved in this pass. Statistics.Update runs even when the
    /// board is not playing.
    /// </summary>
    public IEnumerator CheckQuedasCombinacoes()
    {
        while (true)
        {
            if(isPlaying())
            {
                LastLevelItemTickCount += Time.fixedDeltaTime;

                VerificaQuedas();

                VerificaCombinadosCom();
            }

            Statistics.Update();

            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Handles up to two touches, each with its own selection slot, and uses the mouse only when no
    /// finger is down. The active power-up's CheckOffSet shifts every screen point before the
    /// raycast. A press on a token other than TokenTouch1 touches it. Holding the button over a
    /// newly hovered token enters it. A release over TokenTouch1 touches it again and clears the
    /// slot, unless the same press selected it.
    /// </summary>
    public void CheckFingers()
    {
#pragma warning disable CS0618 // Type or member is obsolete
        // Set on every call so touches also raise mouse events. The touchCount test below keeps
        // the mouse branch from running while fingers are down.
        Input.simulateMouseWithTouches = true;
#pragma warning restore CS0618 // Type or member is obsolete

        Vector3 powerupOffSet = Vector3.zero;

        if (LevelPowerUpBar.instance && LevelPowerUpBar.instance.ActivePowerUp != null)
        {
            powerupOffSet = LevelPowerUpBar.instance.ActivePowerUp.CheckOffSet;
        }

        if (Input.touchCount > 0)
        {
            CheckTouch(0, ref TokenTouch1);
        }

        if (Input.touchCount > 1)
        {
            CheckTouch(1, ref TokenTouch2);
        }

        if (Input.touchCount == 0)
        {
            if (Input.GetMouseButtonUp(0))
            {
                ray = BoardCamera.ScreenPointToRay(Input.mousePosition + powerupOffSet);

                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.transform.CompareTag("Token"))
                    {
                        TouchedToken = hit.transform.GetComponent<Token>();

                        if (AcabouSelectionarToken == false && TouchedToken == TokenTouch1)
                        {
                            TouchedToken.OnTokenTouch(ref TokenTouch1);
                            TokenTouch1 = null;

                            TouchedToken = null;

                            AcabouSelectionarToken = false;
                        }
                    }
                }
            }
            else if (Input.GetMouseButtonDown(0))
            {
                ray = BoardCamera.ScreenPointToRay(Input.mousePosition + powerupOffSet);

                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.transform.CompareTag("Token"))
                    {
                        TouchedToken = hit.transform.GetComponent<Token>();

                        // Both tests run before OnTokenTouch, which may change TokenTouch1 through
                        // the ref. The flag therefore reflects the slot as it was before this
                        // press.
                        if (TouchedToken != TokenTouch1)
                        {
                            AcabouSelectionarToken = true;
                        }

                        if (TouchedToken != TokenTouch1)
                        {
                            TouchedToken.OnTokenTouch(ref TokenTouch1);
                        }

                        TokenMouseOver = TouchedToken;

                        LastMousePosition = Input.mousePosition + powerupOffSet;
                    }
                    else
                    {
                        TokenMouseOver = null;
                    }
                }
            }
            else if (LastMousePosition != Input.mousePosition + powerupOffSet)
            {
                ray = BoardCamera.ScreenPointToRay(Input.mousePosition + powerupOffSet);

                if (Physics.Raycast(ray, out hit))
                {
                    if (hit.transform.CompareTag("Token"))
                    {
                        if (TokenMouseOver != hit.transform.GetComponent<Token>())
                        {
                            TokenMouseOver = hit.transform.GetComponent<Token>();

                            if (TokenMouseOver)
                            {
                                if (Input.GetMouseButton(0))
                                {
                                    TokenMouseOver.OnTokenTouchEnter(ref TokenTouch1);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The hover token is cleared only when the ray hits nothing. A hit on a
                    // collider not tagged Token keeps the previous hover token.
                    TokenMouseOver = null;
                }
            }
        }

        if (!Input.GetMouseButton(0))
        {
            AcabouSelectionarToken = false;
        }
    }

    /// <summary>
    /// Began touches the token under the finger. Moved sets the hover token and enters each token
    /// hit that is not the one in the slot. Other phases do nothing. LevelPowerUpBar.instance is
    /// read here without a null test, so it must exist whenever a touch is active.
    /// </summary>
    public void CheckTouch(int _Finger, ref Token _TokenTouch)
    {
        Vector2 offset = Vector2.zero;

        if (LevelPowerUpBar.instance.ActivePowerUp != null)
        {
            offset = LevelPowerUpBar.instance.ActivePowerUp.CheckOffSet;
        }

        if (Input.GetTouch(_Finger).phase == TouchPhase.Began)
        {
            ray = BoardCamera.ScreenPointToRay(Input.GetTouch(_Finger).position + offset);
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform.CompareTag("Token"))
                {
                    TouchedToken = hit.transform.GetComponent<Token>();

                    TouchedToken.OnTokenTouch(ref _TokenTouch);
                }
            }
        }

        if (Input.GetTouch(_Finger).phase == TouchPhase.Moved)
        {
            ray = BoardCamera.ScreenPointToRay(Input.GetTouch(_Finger).position + offset);
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform.CompareTag("Token"))
                {
                    TouchedToken = hit.transform.GetComponent<Token>();

                    board.TokenMouseOver = TouchedToken;

                    // Compared with the slot so dragging back over the token that started the
                    // touch does not enter it again.
                    if (TouchedToken != _TokenTouch)
                    {
                        TouchedToken.OnTokenTouchEnter(ref _TokenTouch);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets bsCompleted, hides the interface and fades the board out, and FadeOut then leaves the
    /// status at bsNotCompleted. It also plays the frame sound, opens the completion dialog after
    /// 1.5 seconds, appends a CSV row when logging is on, and reports an analytics event.
    /// </summary>
    void LevelCompleted()
    {
        Status = BoardStatus.bsCompleted;

        LevelInterface.instance.Hide();

        FadeOut();

        MasterAudio.PlaySound("sfx-frame-show", 1, null, 2);

        Dialogs.ShowDialog(LevelInterface.instance.formLevelCompleted, 1.5f);

        if(Main.main.Config.LogLevelsInfo == true)
        {
            // The log is read whole and rewritten with the ToExcel row appended. When the file
            // does not exist yet, the column header is written first.
            string FilePath = Path.Combine(Main.main.SaveFolder, "log.csv");

            string textValue = "";

            if (File.Exists(FilePath))
            {
                StreamReader reader = new StreamReader(FilePath);
                textValue = reader.ReadToEnd();
                reader.Close();
            }
            else
            {
                textValue = "Level,Time,Movements,Movements Left,Score,Stars,Coins,Game Mode,Casual\r\n";
            }

            textValue += Statistics.ToExcel();

            StreamWriter writer = new StreamWriter(FilePath);
            writer.WriteLine(textValue);
            writer.Close();
        }

        // The level number is part of the event name, so each level is reported as a separate
        // custom event.
        Analytics.CustomEvent("LevelCompleted - " + Main.main.Player.SaveData.Level, new Dictionary<string, object>
        {
            { "Movements", Statistics.MovementsOnLevelCompleted },
            { "Score", Statistics.Score },
            { "Stars", Statistics.Stars }
        });
        RateControl.LogEvent();
    }

    /// <summary>
    /// First every tab computes its combination state, then tokens with CombinandoComTotal above 1
    /// resolve, so no match fires before all tabs have been checked against the same board. Both
    /// passes cover columns 0 to TotalColunas - 2 and rows 0 to TotalLinhas - 2.
    /// </summary>
    public void VerificaCombinadosCom()
    {
        for (int col = 0; col < Info.TotalColunas - 1; col++)
        {
            for (int row = 0; row < Info.TotalLinhas - 1; row++)
            {
                if (Tabs[col, row] != null)
                {
                    Tabs[col, row].CheckCombinadosCom();
                }
            }
        }

        for (int col = 0; col < Info.TotalColunas - 1; col++)
        {
            for (int row = 0; row < Info.TotalLinhas - 1; row++)
            {
                if (Tabs[col, row] != null)
                {
                    if (Tabs[col, row].Token != null)
                    {
                        if (Tabs[col, row].Token.CombinandoComTotal > 1)
                        {
                            Tabs[col, row].Token.FazCombinacao();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the previous tabs and their tokens to the BoardItems pool. It then spawns a fresh
    /// tab per cell, parents it to the board and calls Init with its coordinates. Objectives and
    /// LevelItems are recreated, so their state does not carry over to the new board.
    /// </summary>
    public void NewBoard()
    {
        if (Tabs != null)
        {
            foreach (BoardTab Tab in Tabs)
            {
                if (Tab)
                {
                    if (Tab.Token)
                    {
                        PoolManager.Pools["BoardItems"].Despawn(Tab.Token.transform);
                    }

                    PoolManager.Pools["BoardItems"].Despawn(Tab.transform);
                }
            }
        }

        Tabs = new BoardTab[Info.TotalColunas, Info.TotalLinhas];

        for (int col = 0; col < Info.TotalColunas; col++)
        {
            for (int row = 0; row < Info.TotalLinhas; row++)
            {
                BoardTab Tab = PoolManager.Pools["BoardItems"].Spawn("Tab").GetComponent<BoardTab>();

                Tab.transform.parent = transform;
                Tab.Init(this, col, row);

                Tabs[col, row] = Tab;
            }
        }

        Objectives = new BoardObjectives();

        LevelItems = new BoardLevelItems();
    }

    /// <summary>
    /// Spawns a token in each visible, empty tab not flagged Emptyatstart, over columns 0 to
    /// TotalColunas - 2 and rows 0 to TotalLinhas - 2.
    /// </summary>
    void FillWithTokens()
    {
        for (int col = 0; col < Info.TotalColunas - 1; col++)
        {
            for (int row = 0; row < Info.TotalLinhas - 1; row++)
            {
                if (Tabs[col, row].Visible && !Tabs[col, row].TemAlgo() && !Tabs[col, row].Emptyatstart)
                {
                    Tabs[col, row].SpawnToken();
                }
            }
        }
    }

    /// <summary>
    /// Returns null for out-of-range coordinates, empty tabs and invisible or locked tabs. Callers
    /// such as ShowHint and TrocaRepetidos rely on this to probe past the edge without their own
    /// range checks.
    /// </summary>
    public Token BoardTokenInColunaLinha(int col, int row)
    {
        if (col >= 0 && row >= 0 && col <= Info.TotalColunas - 1 && row <= Info.TotalLinhas - 1)
        {
            if (Tabs[col, row].TemAlgo() && !Tabs[col, row].IsInvisibleOrLocked())
            {
                return Tabs[col, row].Token;
            }
        }

        return null;
    }

    public bool BoardTokenInColunaLinhaGrowImp(int col, int row)
    {
        Token token = BoardTokenInColunaLinha(col, row);

        if (token != null)
        {
            if (token.GrowImp() == true)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Range-checked like BoardTokenInColunaLinha, but does not skip invisible or locked tabs.
    /// </summary>
    public bool CheckTipoTokenInColunaLinha(int col, int row, TipoToken _tipo)
    {
        if (col >= 0 && row >= 0 && col <= Info.TotalColunas - 1 && row <= Info.TotalLinhas - 1)
        {
            if (Tabs[col, row].TemAlgo() && Tabs[col, row].Token.Info.TipoToken == _tipo)
            {
                return true;
            }
        }

        return false;
    }

    public BoardTab BoardTabinColunaLinha(int col, int row)
    {
        if (col >= 0 && row >= 0 && col <= Info.TotalColunas - 1 && row <= Info.TotalLinhas - 1)
        {
            return Tabs[col, row];
        }

        return null;
    }

    /// <summary>
    /// Scans from the last cell backwards. Wherever a token starts a run of three equal TokenIDs to
    /// the right or downward, it calls TrocaTipo on one token of that run, repeating at that cell
    /// until neither run remains. A plain Token changes its neighbour; other types change
    /// themselves. A change can create a run at a cell already passed, which a second call catches.
    /// </summary>
    public void TrocaRepetidos()
    {
        for (int col = Info.TotalColunas - 1; col >= 0; col--)
        {
            for (int row = Info.TotalLinhas - 1; row >= 0; row--)
            {
                if (Tabs[col, row].Visible && !Tabs[col, row].Emptyatstart && Tabs[col, row].TemToken())
                {
                    bool Troca;

                    do
                    {
                        Troca = false;

                        // Off-board, empty, invisible or locked positions return null, so runs
                        // that would cross the edge or a hidden tab are not checked.
                        if (BoardTokenInColunaLinha(col + 1, row) != null && BoardTokenInColunaLinha(col + 2, row) != null)
                        {
                            if (BoardTokenInColunaLinha(col + 1, row).TokenID == Tabs[col, row].Token.TokenID && BoardTokenInColunaLinha(col + 2, row).TokenID == Tabs[col, row].Token.TokenID)
                            {
                                if (Tabs[col, row].Token.Info.TipoToken == TipoToken.Token)
                                {
                                    Tabs[col + 1, row].Token.TrocaTipo();
                                }
                                else
                                {
                                    Tabs[col, row].Token.TrocaTipo();
                                }

                                Troca = true;
                            }
                        }

                        if (BoardTokenInColunaLinha(col, row + 1) != null && BoardTokenInColunaLinha(col, row + 2) != null)
                        {
                            if (BoardTokenInColunaLinha(col, row + 1).TokenID == Tabs[col, row].Token.TokenID && BoardTokenInColunaLinha(col, row + 2).TokenID == Tabs[col, row].Token.TokenID)
                            {
                                if (Tabs[col, row].Token.Info.TipoToken == TipoToken.Token)
                                {
                                    Tabs[col, row + 1].Token.TrocaTipo();
                                }
                                else
                                {
                                    Tabs[col, row].Token.TrocaTipo();
                                }

                                Troca = true;
                            }
                        }
                    }
                    while (Troca == true);
                }
            }
        }
    }

    /// <summary>
    /// Off-board positions count as empty, so tabs on the board edge get borders as if surrounded
    /// by empty cells.
    /// </summary>
    bool EmptyTab(int Acol, int Arow)
    {
        if (Acol > Info.TotalColunas - 1 || Arow > Info.TotalLinhas - 1 || Acol < 0 || Arow < 0)
        {
            return true;
        }

        return Tabs[Acol, Arow].IsInvisibleOrLocked();
    }

    /// <summary>
    /// Matches the name against Border1, the tab sprite's name and Border2, in that order.
    /// Off-board positions always return false.
    /// </summary>
    bool TemEstaBorda(string ABorda, int Acol, int Arow)
    {
        if (Acol > Info.TotalColunas - 1 || Arow > Info.TotalLinhas - 1 || Acol < 0 || Arow < 0)
        {
            return false;
        }

        if (Tabs[Acol, Arow].Border1 == ABorda)
        {
            return true;
        }

        if (Tabs[Acol, Arow].TabSprite.sprite && Tabs[Acol, Arow].TabSprite.sprite.name == ABorda)
        {
            return true;
        }

        if (Tabs[Acol, Arow].Border2 == ABorda)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Three passes. The first resets every tab's border names, corner flags, border sprites and
    /// tab sprite. The second assigns Border1 and Border2 names to empty tabs from which orthogonal
    /// neighbours are non-empty. The third sets the four Quina flags on invisible or locked tabs
    /// from the names their neighbours received.
    /// </summary>
    public void CreateBorders()
    {
        string TabSpriteName = "tile1";

        for (int row = 0; row <= Info.TotalLinhas - 1; row += 1)
        {
            for (int col = 0; col <= Info.TotalColunas - 1; col += 1)
            {
                Tabs[col, row].Border1 = "";
                Tabs[col, row].Border2 = "";
                Tabs[col, row].Quina1 = false;
                Tabs[col, row].Quina2 = false;
                Tabs[col, row].Quina3 = false;
                Tabs[col, row].Quina4 = false;

                Tabs[col, row].border1Sprite.gameObject.SetActive(false);
                Tabs[col, row].border2Sprite.gameObject.SetActive(false);
                Tabs[col, row].border3Sprite.gameObject.SetActive(false);
                Tabs[col, row].border4Sprite.gameObject.SetActive(false);

                if (EditorMode == true && Tabs[col, row].IsInvisibleOrLocked())
                {
                    Tabs[col, row].TabSprite.sprite = getTokenSprite("tab_grid");
                }
                else
                {
                    Tabs[col, row].TabSprite.sprite = getTokenSprite(TabSpriteName);
                }

                // border2Sprite keeps the tab's x and y rotation and takes 360 minus its z
                // rotation; for example, a tab at z 90 gives 270.
                Tabs[col, row].border2Sprite.transform.localEulerAngles = new Vector3(Tabs[col, row].transform.localEulerAngles.x, Tabs[col, row].transform.localEulerAngles.y, 360 - Tabs[col, row].transform.localEulerAngles.z);
            }
        }

        for (int col = 0; col <= Info.TotalColunas - 1; col += 1)
        {
            for (int row = 0; row <= Info.TotalLinhas - 1; row += 1)
            {
                if (Tabs[col, row] != null)
                {
                    // The tests run in order and later matches overwrite Border1, so the
                    // four-sided test beats the three-sided ones. For example, an empty tab with
                    // non-empty cells on all four sides ends with b9.
                    if (EmptyTab(col, row) == true)
                    {
                        if (EmptyTab(col - 1, row) == false && EmptyTab(col, row + 1) == false && EmptyTab(col + 1, row) == true)
                        {
                            Tabs[col, row].Border1 = "b12";
                        }

                        if (EmptyTab(col - 1, row) == true && EmptyTab(col, row + 1) == false && EmptyTab(col + 1, row) == false)
                        {
                            Tabs[col, row].Border1 = "b13";
                        }

                        if (EmptyTab(col, row - 1) == false && EmptyTab(col + 1, row) == false && EmptyTab(col, row + 1) == true)
                        {
                            Tabs[col, row].Border1 = "b10";
                        }

                        if (EmptyTab(col, row - 1) == false && EmptyTab(col - 1, row) == false && EmptyTab(col, row + 1) == true)
                        {
                            Tabs[col, row].Border1 = "b11";
                        }

                        if (EmptyTab(col - 1, row) == false && EmptyTab(col, row + 1) == false && EmptyTab(col, row - 1) == false && EmptyTab(col + 1, row) == true)
                        {
                            Tabs[col, row].Border1 = "b16";
                        }

                        if (EmptyTab(col + 1, row) == false && EmptyTab(col, row + 1) == false && EmptyTab(col, row - 1) == false && EmptyTab(col - 1, row) == true)
                        {
                            Tabs[col, row].Border1 = "b17";
                        }

                        if (EmptyTab(col - 1, row) == false && EmptyTab(col, row + 1) == false && EmptyTab(col + 1, row) == false && EmptyTab(col, row - 1) == true)
                        {
                            Tabs[col, row].Border1 = "b14";
                        }

                        if (EmptyTab(col - 1, row) == false && EmptyTab(col, row - 1) == false && EmptyTab(col + 1, row) == false && EmptyTab(col, row + 1) == true)
                        {
                            Tabs[col, row].Border1 = "b15";
                        }

                        if (EmptyTab(col - 1, row) == false && EmptyTab(col + 1, row) == false && EmptyTab(col, row - 1) == false && EmptyTab(col, row + 1) == false)
                        {
                            Tabs[col, row].Border1 = "b9";
                        }

                        // The if/else chain handles both sides of one axis being empty. Border1
                        // takes the name for the non-empty side found first, and Border2 gets the
                        // opposite side's name when that side is non-empty too.
                        if ((EmptyTab(col - 1, row) == true && EmptyTab(col + 1, row) == true && EmptyTab(col, row - 1) == false))
                        {
                            Tabs[col, row].Border1 = "b1";

                            if (EmptyTab(col, row + 1) == false)
                            {
                                Tabs[col, row].Border2 = "b2";
                            }
                        }
                        else if ((EmptyTab(col - 1, row) == true && EmptyTab(col + 1, row) == true && EmptyTab(col, row + 1) == false))
                        {
                            Tabs[col, row].Border1 = "b2";

                            if (EmptyTab(col, row - 1) == false)
                            {
                                Tabs[col, row].Border2 = "b1";
                            }
                        }
                        else if ((EmptyTab(col, row - 1) == true && EmptyTab(col, row + 1) == true && EmptyTab(col - 1, row) == false))
                        {
                            Tabs[col, row].Border1 = "b4";

                            if (EmptyTab(col + 1, row) == false)
                            {
                                Tabs[col, row].Border2 = "b3";
                            }
                        }
                        else if ((EmptyTab(col, row - 1) == true && EmptyTab(col, row + 1) == true && EmptyTab(col + 1, row) == false))
                        {
                            Tabs[col, row].Border1 = "b3";

                            if (EmptyTab(col - 1, row) == false)
                            {
                                Tabs[col, row].Border2 = "b4";
                            }
                        }
                    }
                }
            }
        }

        for (int col = 0; col <= Info.TotalColunas - 1; col += 1)
        {
            for (int row = 0; row <= Info.TotalLinhas - 1; row += 1)
            {
                // Corner flags are set only on invisible or locked tabs and read the names from
                // the previous pass, so that pass must finish first.
                if (Tabs[col, row].IsInvisibleOrLocked())
                {
                    if (TemEstaBorda("b3", col, row + 1) || TemEstaBorda("b13", col, row + 1) || TemEstaBorda("b14", col, row + 1) || TemEstaBorda("b17", col, row + 1))
                    {
                        if (TemEstaBorda("b2", col + 1, row) || TemEstaBorda("b13", col + 1, row) || TemEstaBorda("b17", col + 1, row))
                        {
                            Tabs[col, row].Quina1 = true;
                        }
                    }

                    if (TemEstaBorda("b4", col, row + 1) || TemEstaBorda("b12", col, row + 1) || TemEstaBorda("b14", col, row + 1) || TemEstaBorda("b17", col, row + 1))
                    {
                        if (TemEstaBorda("b2", col - 1, row) || TemEstaBorda("b12", col - 1, row) || TemEstaBorda("b16", col - 1, row))
                        {
                            Tabs[col, row].Quina4 = true;
                        }
                    }

                    if (TemEstaBorda("b1", col - 1, row) || TemEstaBorda("b11", col - 1, row) || TemEstaBorda("b16", col - 1, row))
                    {
                        if (TemEstaBorda("b4", col, row - 1) || TemEstaBorda("b11", col, row - 1) || TemEstaBorda("b15", col, row - 1))
                        {
                            Tabs[col, row].Quina3 = true;
                        }
                    }

                    if (TemEstaBorda("b1", col + 1, row) || TemEstaBorda("b10", col + 1, row) || TemEstaBorda("b17", col + 1, row))
                    {
                        if (TemEstaBorda("b3", col, row - 1) || TemEstaBorda("b10", col, row - 1) || TemEstaBorda("b15", col, row - 1))
                        {
                            Tabs[col, row].Quina2 = true;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears Spawn on interior tabs, then marks the first visible tab in each interior column,
    /// counting from the lowest row index, unless it has NoSpawn. A NoSpawn tab still ends the
    /// search, so that column gets no spawn point. The outer ring of columns and rows is neither
    /// cleared nor marked.
    /// </summary>
    void CreateSpawn()
    {
        bool Primeiro = false;

        for (int col = 1; col < Info.TotalColunas - 1; col += 1)
        {
            for (int row = 1; row < Info.TotalLinhas - 1; row += 1)
            {
                Tabs[col, row].Spawn = false;
            }
        }

        for (int col = 1; col < Info.TotalColunas - 1; col += 1)
        {
            Primeiro = false;

            for (int row = 1; row < Info.TotalLinhas - 1; row += 1)
            {
                if (Primeiro == false && Tabs[col, row].Visible)
                {
                    if (!Tabs[col, row].NoSpawn)
                    {
                        Tabs[col, row].Spawn = true;
                    }

                    Primeiro = true;
                }
            }
        }
    }

    /// <summary>
    /// True only when the tab is on the board, visible and unlocked, and holds something whose
    /// token can fall now and by its type. The &amp;&amp; chain never touches Token when the tab
    /// holds nothing. Any exception is logged with the coordinates and the method returns false.
    /// </summary>
    bool TemObjetoPodeCair(int AColuna, int ALinha)
    {
        bool vai = false;

        try
        {
            if (AColuna <= Info.TotalColunas - 1 && ALinha <= Info.TotalLinhas - 1 && Tabs[AColuna, ALinha] != null)
            {
                BoardTab _Tab = Tabs[AColuna, ALinha];

                vai = !_Tab.IsInvisibleOrLocked();
                vai &= _Tab.TemAlgo();
                vai = vai && _Tab.Token.PodeCair();
                vai = vai && _Tab.Token.Info.PodeCair;
            }
        }
        catch
        {
            Debug.Log(AColuna + " - " + ALinha);
        }

        return vai;
    }

    /// <summary>
    /// Runs vertical drops until a pass moves nothing, then diagonal slides the same way. In the
    /// vertical stage a move ends the scan of that row and the next row continues. A token that
    /// PodePularLinhasEmBranco can skip one to four invisible or locked rows directly beneath it,
    /// and the longest skip is tried first. Rows 0 to TotalLinhas - 3 and columns down to 1 are
    /// scanned.
    /// </summary>
    public void VerificaQuedas()
    {
        int irow, agcol;

        bool Caiu = true;

        while (Caiu)
        {
            Caiu = false;

            irow = 0;

            while (irow < Info.TotalLinhas - 2)
            {
                agcol = Info.TotalColunas - 1;

                while (agcol > 0)
                {
                    if (TemObjetoPodeCair(agcol, irow))
                    {
                        // Four invisible or locked rows below and a tab at row + 5 that can take
                        // the token. The next three tests need three, two and one such rows,
                        // landing at row + 4, + 3 and + 2.
                        if (Tabs[agcol, irow].Token.PodePularLinhasEmBranco() && BoardTabinColunaLinha(agcol, irow + 1) != null && (BoardTabinColunaLinha(agcol, irow + 1).IsInvisibleOrLocked() == true) && (BoardTabinColunaLinha(agcol, irow + 2) != null) && (BoardTabinColunaLinha(agcol, irow + 2).IsInvisibleOrLocked() == true) && (BoardTabinColunaLinha(agcol, irow + 3) != null) && (BoardTabinColunaLinha(agcol, irow + 3).IsInvisibleOrLocked() == true) && (BoardTabinColunaLinha(agcol, irow + 4) != null) && (BoardTabinColunaLinha(agcol, irow + 4).IsInvisibleOrLocked() == true) && (BoardTabinColunaLinha(agcol, irow + 5) != null) && Tabs[agcol, irow + 5].PodeCairAqui())
                        {
                            DerrubaObjeto(Tabs[agcol, irow].Token, agcol, irow + 5);

                            Caiu = true;

                            break;
                        }
                        if (Tabs[agcol, irow].Token.PodePularLinhasEmBranco() && BoardTabinColunaLinha(agcol, irow + 1) != null && (BoardTabinColunaLinha(agcol, irow + 1).IsInvisibleOrLocked() == true) && (BoardTabinColunaLinha(agcol, irow + 2) != null) && (BoardTabinColunaLinha(agcol, irow + 2).IsInvisibleOrLocked() == true) && (BoardTabinColunaLinha(agcol, irow + 3) != null) && (BoardTabinColunaLinha(agcol, irow + 3).IsInvisibleOrLocked() == true) && (BoardTabinColunaLinha(agcol, irow + 4) != null) && Tabs[agcol, irow + 4].PodeCairAqui())
                        {
                            DerrubaObjeto(Tabs[agcol, irow].Token, agcol, irow + 4);

                            Caiu = true;

                            break;
                        }
                        if (Tabs[agcol, irow].Token.PodePularLinhasEmBranco() && BoardTabinColunaLinha(agcol, irow + 1) != null && (BoardTabinColunaLinha(agcol, irow + 1).IsInvisibleOrLocked() == true) && (BoardTabinColunaLinha(agcol, irow + 2) != null) && (BoardTabinColunaLinha(agcol, irow + 2).IsInvisibleOrLocked() == true) && (BoardTabinColunaLinha(agcol, irow + 3) != null) && Tabs[agcol, irow + 3].PodeCairAqui())
                        {
                            DerrubaObjeto(Tabs[agcol, irow].Token, agcol, irow + 3);

                            Caiu = true;

                            break;
                        }
                        if (Tabs[agcol, irow].Token.PodePularLinhasEmBranco() && BoardTabinColunaLinha(agcol, irow + 1) != null && (BoardTabinColunaLinha(agcol, irow + 1).IsInvisibleOrLocked() == true) && (BoardTabinColunaLinha(agcol, irow + 2) != null) && Tabs[agcol, irow + 2].PodeCairAqui())
                        {
                            DerrubaObjeto(Tabs[agcol, irow].Token, agcol, irow + 2);

                            Caiu = true;

                            break;
                        }
                        // Covers only the row directly below, moving the token one row when that
                        // tab can take it.
                        for (int i = irow + 1; i <= irow + 1; i++)
                        {
                            if (Tabs[agcol, i].PodeCairAqui())
                            {
                                DerrubaObjeto(Tabs[agcol, irow].Token, agcol, irow + 1);

                                Caiu = true;

                                break;
                            }
                            else if (Tabs[agcol, i].Visible && !Tabs[agcol, i].TemObjectoPodePular())
                            {
                                break;
                            }
                        }
                    }

                    agcol -= 1;
                }

                irow += 1;
            }
        }

        // Diagonal stage, run only after vertical drops stop. It scans column by column from the
        // top row and moves a token to the lower-left tab, or else the lower-right, when that tab
        // can take it, accepts side entries and the token sits at its attached position. A move
        // ends the scan of that column.
        Caiu = true;

        while (Caiu)
        {
            Caiu = false;

            agcol = Info.TotalColunas - 1;

            while (agcol > 0)
            {
                irow = 0;

                while (irow < Info.TotalLinhas - 2)
                {
                    if (TemObjetoPodeCair(agcol, irow))
                    {
                        if (Tabs[agcol - 1, irow + 1].PodeCairAqui() && Tabs[agcol - 1, irow + 1].PodeReceberEscorrendoLaterais())
                        {
                            if (Tabs[agcol, irow].Token == null || Tabs[agcol, irow].Token.NaPosicaoAnexado())
                            {
                                DerrubaObjeto(Tabs[agcol, irow].Token, agcol - 1, irow + 1);

                                Caiu = true;

                                break;
                            }
                        }

                        if (Tabs[agcol + 1, irow + 1].PodeCairAqui() && Tabs[agcol + 1, irow + 1].PodeReceberEscorrendoLaterais())
                        {
                            if (Tabs[agcol, irow].Token == null || Tabs[agcol, irow].Token.NaPosicaoAnexado())
                            {
                                DerrubaObjeto(Tabs[agcol, irow].Token, agcol + 1, irow + 1);

                                Caiu = true;

                                break;
                            }
                        }
                    }

                    irow += 1;
                }

                agcol -= 1;
            }
        }
    }

    void DerrubaObjeto(Token AToken, int Col, int Row)
    {
        if (AToken != null)
        {
            AToken.Derruba(Col, Row);
        }
    }

    bool TemObjetoPodeEscorrerLaterais(int AColuna, int ALinha)
    {
        return TemObjetoPodeCair(AColuna, ALinha);
    }

    /// <summary>
    /// Also true while completion is pending, which keeps the board active during the finishing
    /// phase.
    /// </summary>
    public bool isPlaying()
    {
        return Status == BoardStatus.bsPlaying || Status == BoardStatus.bsCompletedWaitFinish;
    }

    /// <summary>
    /// Searches for one swap that would complete a line of three. Each focusable token in TokenList
    /// is tested against patterns for moving it right, left, up and down, and the search returns at
    /// the first match. With OnlyCheck the search only reports; otherwise the arrow appears at the
    /// moving token, pointing the way it should go.
    /// </summary>
    public bool ShowHint(bool OnlyCheck = false)
    {
        foreach (Token token in board.TokenList)
        {
            if (token.PodeFocar(true))
            {
                // Straight pattern: the token moves into col + 1 and lines up with col + 2 and col
                // + 3. Here the neighbour only needs to be movable, while the other patterns need
                // it focusable.
                if (TemAlgoLivraParaMover(BoardTokenInColunaLinha(token.AnexadoEm.Coluna + 1, token.AnexadoEm.Linha)) && token.CombinaCom(new Token[] { BoardTokenInColunaLinha(token.AnexadoEm.Coluna + 2, token.AnexadoEm.Linha), BoardTokenInColunaLinha(token.AnexadoEm.Coluna + 3, token.AnexadoEm.Linha) }))
                {
                    if (OnlyCheck == false)
                    {
                        LevelInterface.instance.HintArrow.Show(HintArrowDirection.Right, token.transform.position);
                    }

                    return true;
                }
                else if (BoardTokenInColunaLinha(token.AnexadoEm.Coluna + 1, token.AnexadoEm.Linha) != null && BoardTokenInColunaLinha(token.AnexadoEm.Coluna + 1, token.AnexadoEm.Linha).PodeFocar(true) && token.CombinaCom(new Token[] { BoardTokenInColunaLinha(token.AnexadoEm.Coluna + 1, token.AnexadoEm.Linha + 1), BoardTokenInColunaLinha(token.AnexadoEm.Coluna + 1, token.AnexadoEm.Linha + 2) }))
                {
                    if (OnlyCheck == false)
                    {
                        LevelInterface.instance.HintArrow.Show(HintArrowDirection.Right, token.transform.position);
                    }

                    return true;
                }
                else if (BoardTokenInColunaLinha(token.AnexadoEm.Coluna + 1, token.AnexadoEm.Linha) != null && BoardTokenInColunaLinha(token.AnexadoEm.Coluna + 1, token.AnexadoEm.Linha).PodeFocar(true) && token.CombinaCom(new Token[] { BoardTokenInColunaLinha(token.AnexadoEm.Coluna + 1, token.AnexadoEm.Linha - 1), BoardTokenInColunaLinha(token.AnexadoEm.Coluna + 1, token.AnexadoEm.Linha + 1) }))
                {
                    if (OnlyCheck == false)
                    {
                        LevelInterface.instance.HintArrow.Show(HintArrowDirection.Right, token.transform.position);
                    }

                    return true;
                }
                else if (BoardTokenInColunaLinha(token.AnexadoEm.Coluna + 1, token.AnexadoEm.Linha) != null && BoardTokenInColunaLinha(token.AnexadoEm.Coluna + 1, token.AnexadoEm.Linha).PodeFocar(true) && token.CombinaCom(new Token[] { BoardTokenInColunaLinha(token.AnexadoEm.Coluna + 1, token.AnexadoEm.Linha - 1), BoardTokenInColunaLinha(token.AnexadoEm.Coluna + 1, token.AnexadoEm.Linha - 2) }))
                {
                    if (OnlyCheck == false)
                    {
                        LevelInterface.instance.HintArrow.Show(HintArrowDirection.Right, token.transform.position);
                    }

                    return true;
                }

                if (TemAlgoLivraParaMover(BoardTokenInColunaLinha(token.AnexadoEm.Coluna - 1, token.AnexadoEm.Linha)) && token.CombinaCom(new Token[] { BoardTokenInColunaLinha(token.AnexadoEm.Coluna - 2, token.AnexadoEm.Linha), BoardTokenInColunaLinha(token.AnexadoEm.Coluna - 3, token.AnexadoEm.Linha) }))
                {
                    if (OnlyCheck == false)
                    {
                        LevelInterface.instance.HintArrow.Show(HintArrowDirection.Left, token.transform.position);
                    }

                    return true;
                }
                else if (BoardTokenInColunaLinha(token.AnexadoEm.Coluna - 1, token.AnexadoEm.Linha) != null && BoardTokenInColunaLinha(token.AnexadoEm.Coluna - 1, token.AnexadoEm.Linha).PodeFocar(true) && token.CombinaCom(new Token[] { BoardTokenInColunaLinha(token.AnexadoEm.Coluna - 1, token.AnexadoEm.Linha + 1), BoardTokenInColunaLinha(token.AnexadoEm.Coluna - 1, token.AnexadoEm.Linha + 2) }))
                {
                    if (OnlyCheck == false)
                    {
                        LevelInterface.instance.HintArrow.Show(HintArrowDirection.Left, token.transform.position);
                    }

                    return true;
                }
                else if (BoardTokenInColunaLinha(token.AnexadoEm.Coluna - 1, token.AnexadoEm.Linha) != null && BoardTokenInColunaLinha(token.AnexadoEm.Coluna - 1, token.AnexadoEm.Linha).PodeFocar(true) && token.CombinaCom(new Token[] { BoardTokenInColunaLinha(token.AnexadoEm.Coluna - 1, token.AnexadoEm.Linha - 1), BoardTokenInColunaLinha(token.AnexadoEm.Coluna - 1, token.AnexadoEm.Linha - 2) }))
                {
                    if (OnlyCheck == false)
                    {
                        LevelInterface.instance.HintArrow.Show(HintArrowDirection.Left, token.transform.position);
                    }

                    return true;
                }
                else if (BoardTokenInColunaLinha(token.AnexadoEm.Coluna - 1, token.AnexadoEm.Linha) != null && BoardTokenInColunaLinha(token.AnexadoEm.Coluna - 1, token.AnexadoEm.Linha).PodeFocar(true) && token.CombinaCom(new Token[] { BoardTokenInColunaLinha(token.AnexadoEm.Coluna - 1, token.AnexadoEm.Linha - 1), BoardTokenInColunaLinha(token.AnexadoEm.Coluna - 1, token.AnexadoEm.Linha + 1) }))
                {
                    if (OnlyCheck == false)
                    {
                        LevelInterface.instance.HintArrow.Show(HintArrowDirection.Left, token.transform.position);
                    }

                    return true;
                }

                // Upward swaps target row - 1 and need two horizontal neighbours of that tab: both
                // to the right, one on each side, or both to the left.
                if (BoardTokenInColunaLinha(token.AnexadoEm.Coluna, token.AnexadoEm.Linha - 1) != null && BoardTokenInColunaLinha(token.AnexadoEm.Coluna, token.AnexadoEm.Linha - 1).PodeFocar(true) && token.CombinaCom(new Token[] { BoardTokenInColunaLinha(token.AnexadoEm.Coluna + 1, token.AnexadoEm.Linha - 1), BoardTokenInColunaLinha(token.AnexadoEm.Coluna + 2, token.AnexadoEm.Linha - 1) }))
                {
                    if (OnlyCheck == false)
                    {
                        LevelInterface.instance.HintArrow.Show(HintArrowDirection.Up, token.transform.position);
                    }

                    return true;
                }
                else if (BoardTokenInColunaLinha(token.AnexadoEm.Coluna, token.AnexadoEm.Linha - 1) != null && BoardTokenInColunaLinha(token.AnexadoEm.Coluna, token.AnexadoEm.Linha - 1).PodeFocar(true) && token.CombinaCom(new Token[] { BoardTokenInColunaLinha(token.AnexadoEm.Coluna - 1, token.AnexadoEm.Linha - 1), BoardTokenInColunaLinha(token.AnexadoEm.Coluna + 1, token.AnexadoEm.Linha - 1) }))
                {
                    if (OnlyCheck == false)
                    {
                        LevelInterface.instance.HintArrow.Show(HintArrowDirection.Up, token.transform.position);
                    }

                    return true;
                }
                else if (BoardTokenInColunaLinha(token.AnexadoEm.Coluna, token.AnexadoEm.Linha - 1) != null && BoardTokenInColunaLinha(token.AnexadoEm.Coluna, token.AnexadoEm.Linha - 1).PodeFocar(true) && token.CombinaCom(new Token[] { BoardTokenInColunaLinha(token.AnexadoEm.Coluna - 1, token.AnexadoEm.Linha - 1), BoardTokenInColunaLinha(token.AnexadoEm.Coluna - 2, token.AnexadoEm.Linha - 1) }))
                {
                    if (OnlyCheck == false)
                    {
                        LevelInterface.instance.HintArrow.Show(HintArrowDirection.Up, token.transform.position);
                    }

                    return true;
                }

                // Downward swaps mirror the upward ones at row + 1 and add a straight pattern with
                // rows + 2 and + 3.
                if (BoardTokenInColunaLinha(token.AnexadoEm.Coluna, token.AnexadoEm.Linha + 1) != null && BoardTokenInColunaLinha(token.AnexadoEm.Coluna, token.AnexadoEm.Linha + 1).PodeFocar(true) && token.CombinaCom(new Token[] { BoardTokenInColunaLinha(token.AnexadoEm.Coluna + 1, token.AnexadoEm.Linha + 1), BoardTokenInColunaLinha(token.AnexadoEm.Coluna + 2, token.AnexadoEm.Linha + 1) }))
                {
                    if (OnlyCheck == false)
                    {
                        LevelInterface.instance.HintArrow.Show(HintArrowDirection.Down, token.transform.position);
                    }

                    return true;
                }
                else if (BoardTokenInColunaLinha(token.AnexadoEm.Coluna, token.AnexadoEm.Linha + 1) != null && BoardTokenInColunaLinha(token.AnexadoEm.Coluna, token.AnexadoEm.Linha + 1).PodeFocar(true) && token.CombinaCom(new Token[] { BoardTokenInColunaLinha(token.AnexadoEm.Coluna - 1, token.AnexadoEm.Linha + 1), BoardTokenInColunaLinha(token.AnexadoEm.Coluna + 1, token.AnexadoEm.Linha + 1) }))
                {
                    if (OnlyCheck == false)
                    {
                        LevelInterface.instance.HintArrow.Show(HintArrowDirection.Down, token.transform.position);
                    }

                    return true;
                }
                else if (BoardTokenInColunaLinha(token.AnexadoEm.Coluna, token.AnexadoEm.Linha + 1) != null && BoardTokenInColunaLinha(token.AnexadoEm.Coluna, token.AnexadoEm.Linha + 1).PodeFocar(true) && token.CombinaCom(new Token[] { BoardTokenInColunaLinha(token.AnexadoEm.Coluna - 1, token.AnexadoEm.Linha + 1), BoardTokenInColunaLinha(token.AnexadoEm.Coluna - 2, token.AnexadoEm.Linha + 1) }))
                {
                    if (OnlyCheck == false)
                    {
                        LevelInterface.instance.HintArrow.Show(HintArrowDirection.Down, token.transform.position);
                    }

                    return true;
                }
                else if (BoardTokenInColunaLinha(token.AnexadoEm.Coluna, token.AnexadoEm.Linha + 1) != null && BoardTokenInColunaLinha(token.AnexadoEm.Coluna, token.AnexadoEm.Linha + 1).PodeFocar(true) && token.CombinaCom(new Token[] { BoardTokenInColunaLinha(token.AnexadoEm.Coluna, token.AnexadoEm.Linha + 2), BoardTokenInColunaLinha(token.AnexadoEm.Coluna, token.AnexadoEm.Linha + 3) }))
                {
                    if (OnlyCheck == false)
                    {
                        LevelInterface.instance.HintArrow.Show(HintArrowDirection.Down, token.transform.position);
                    }

                    return true;
                }
            }
        }

        return false;
    }

    bool TemAlgoLivraParaMover(Token boardTokenInColunaLinha)
    {
        // Movable means a token that exists and passes Unity's object check, whose type can fall
        // and which carries no obstacle pattern.
        return (boardTokenInColunaLinha != null) && (boardTokenInColunaLinha && boardTokenInColunaLinha.Info.PodeCair && boardTokenInColunaLinha.PresoPattern == TabObstacle.None);
    }

    /// <summary>
    /// Turns the board camera on and fades in visible tabs and tabs with any border or corner. The
    /// first FadeIn argument is the distance from cell (1, 7) divided by 10; for example, cell (4,
    /// 3) is 5 away and gets 0.5.
    /// </summary>
    public void FadeIn()
    {
        BoardCamera.enabled = true;

        foreach (BoardTab Tab in Tabs)
        {
            if (Tab.Visible || Tab.Border1 != "" || Tab.Border2 != "" || Tab.Quina1 || Tab.Quina2 || Tab.Quina3 || Tab.Quina4)
            {
                Tab.FadeIn(Vector2.Distance(new Vector2(Tab.Coluna, Tab.Linha), new Vector2(1, 7)) / 10, 0.3f);
            }
        }
    }

    public void FadeOut()
    {
        // Setting bsNotCompleted first stops isPlaying. The stagger below is measured from
        // (TotalColunas, 7) instead of (1, 7).
        Status = BoardStatus.bsNotCompleted;

        foreach (BoardTab Tab in Tabs)
        {
            if (Tab.Visible || Tab.Border1 != "" || Tab.Border2 != "" || Tab.Quina1 || Tab.Quina2 || Tab.Quina3 || Tab.Quina4)
            {
                Tab.FadeOut(Vector2.Distance(new Vector2(Tab.Coluna, Tab.Linha), new Vector2(Info.TotalColunas, 7)) / 10);
            }
        }
    }

    public void StartGame()
    {
        Status = BoardStatus.bsPlaying;

        MasterAudio.PlaySound("sfx-frame-show");

        // Runs twice; each run resolves runs left behind by the one before.
        TrocaRepetidos();
        TrocaRepetidos();

        if (LevelInterface.instance)
        {
            LevelInterface.instance.Show();
        }
    }

    /// <summary>
    /// Needs NewBoard to have built Tabs, since both calls index it directly.
    /// </summary>
    public void StartBoard()
    {
        Statistics.Update();

        CreateSpawn();
        FillWithTokens();
    }

    /// <summary>
    /// Jumps straight to the finishing phase without the objective checks. Update then completes
    /// the level once LastMovementTickCount allows.
    /// </summary>
    public void Skip()
    {
        Status = BoardStatus.bsCompletedWaitFinish;

        JustCompletedEvents();
    }

    public Token RandomToken()
    {
        return Token.RandomToken();
    }

    /// <summary>
    /// The growth countdown only drops while ImpList has tokens, so moves made while it is empty do
    /// not count toward growth.
    /// </summary>
    public void FezMovimentoValido()
    {
        if (ImpList.Count > 0)
        {
            MovementsToGrowImp--;
        }

        Statistics.Movements++;
    }

    /// <summary>
    /// Tries tokens from ImpList in random order, skipping those on invisible or locked tabs, and
    /// stops at the first whose CheckGrowImp returns true, so at most one token grows per call. The
    /// seed is the whole seconds of Time.time, so calls within the same second produce the same
    /// order for the same list.
    /// </summary>
    void CresceImp()
    {
        List<Token> ImpListNotBlocked = new List<Token>();

        foreach(Token token in ImpList)
        {
            if (token.AnexadoEm.IsInvisibleOrLocked() == false)
            {
                ImpListNotBlocked.Add(token);
            }
        }

        GameUtils.Shuffle<Token>(ImpListNotBlocked, new System.Random((int)Time.time));

        foreach(Token token in ImpListNotBlocked)
        {            
            if(token.CheckGrowImp() == true)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Same name lookup as getTokenSprite. Either returns null when no sprite has that name.
    /// </summary>
    public Sprite LevelItemSprite(string token)
    {
        return Sprites.FirstOrDefault(sprite => sprite.name == token);
    }

    public Sprite getTokenSprite(string spriteId)
    {
        return Sprites.FirstOrDefault(sprite => sprite.name == spriteId);
    }

    /// <summary>
    /// Collects plain, fallable, active tokens, shuffles them and drops the first
    /// PorcentagemTokensToRemove fraction. Once the effect reaches the origin, the rest are paired
    /// from the end and swapped. For example, 9 tokens with 0.25 removes 2, leaving indices 0 to 6.
    /// That pairs (6, 5), (4, 3) and (2, 1), and index 0, left without a partner, moves to the
    /// origin and back.
    /// </summary>
    public void FazShuffle(float PorcentagemTokensToRemove, Vector3 OriginalPosition)
    {
        List<Token> TokensToShuffle = new List<Token>();

        FazendoShuffle = true;

        // The negative values hold back the no-move check and the growth and settling tests that
        // read these timers.
        CheckNoMoreMoves = -5;
        ParadoTickCount = -3;

        for (int col = Info.TotalColunas - 1; col >= 0; col--)
        {
            for (int row = Info.TotalLinhas - 1; row >= 0; row--)
            {
                if (Tabs[col, row].TemAlgo() && Tabs[col, row].Token.PodeCair() && Tabs[col, row].Token.Info.TipoToken == TipoToken.Token && Tabs[col, row].Token.isActiveAndEnabled)
                {
                    TokensToShuffle.Add(Tabs[col, row].Token);
                }
            }
        }

        GameUtils.Shuffle<Token>(TokensToShuffle, new System.Random((int)Time.time));

        TokensToShuffle.RemoveRange(0, (int)(TokensToShuffle.Count * PorcentagemTokensToRemove));

        Transform Furacao = PoolManager.Pools["BoardItems"].Spawn("Furacao", OriginalPosition, Quaternion.identity);
        Furacao.localScale = new Vector3(0, 0, 1);
        Furacao.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);

        // After the 0.2-second scale-in, 30 yoyo loops of 0.1 seconds make the effect pulse for 3
        // seconds.
        Furacao.DOScale(Vector3.one * 1.1f, 0.1f).SetDelay(0.2f).SetLoops(30, LoopType.Yoyo).SetEase(Ease.InOutSine);

        Furacao.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);

        DOTween.ToAlpha(() => Furacao.GetComponent<SpriteRenderer>().color, x => Furacao.GetComponent<SpriteRenderer>().color = x, 1, 1.5f);
        Furacao.DOMove(Vector3.zero, 0.7f).OnComplete(() =>
        {
            for (int i = TokensToShuffle.Count - 1; i >= 0; i -= 2)
            {
                Token token1 = TokensToShuffle[i];
                Token token2 = null;
                if (i > 0) { token2 = TokensToShuffle[i - 1]; }

                if (token1 && token2 && !token1.FazendoShuffleCom && !token2.FazendoShuffleCom)
                {
                    token1.FazShuffleCom(token2);
                }
            }

            if (TokensToShuffle.Count > 0 && TokensToShuffle[0].FazendoShuffleCom == null)
            {
                TokensToShuffle[0].transform.DOMove(Vector3.zero, 1.0f).SetLoops(2, LoopType.Yoyo).SetDelay(1);
            }
        });

        // After a 3-second delay the effect fades over 1.5 seconds. It then stops its particles,
        // returns to the pool 2 seconds later, clears every token's FazendoShuffleCom and allows
        // the next no-move check. The 4.5-second UI block below matches the end of this fade.
        DOTween.ToAlpha(() => Furacao.GetComponent<SpriteRenderer>().color, x => Furacao.GetComponent<SpriteRenderer>().color = x, 0, 1.5f).SetEase(Ease.InBack).SetDelay(3).OnComplete(() =>
        {
            Furacao.GetComponentInChildren<ParticleSystem>().Stop();
            PoolManager.Pools["BoardItems"].Despawn(Furacao, 2);

            CheckNoMoreMoves = -1;

            foreach (Token token in TokenList)
            {
                token.FazendoShuffleCom = null;
            }

            FazendoShuffle = false;
        });

        Main.main.SetBlockedUITickCount(4.5f);
    }
    
    /// <summary>
    /// Returns false as soon as any token of a fallable type, with no obstacle pattern, reports
    /// PodeCair() as false. An empty TokenList counts as settled.
    /// </summary>
    public bool EstaTudoRealmenteParado()
    {
        bool Parado = true;

        for(int i=0;i<board.TokenList.Count;i++)
        {
            Token token = board.TokenList[i];

            if(token.Info.PodeCair == true && token.PresoPattern == TabObstacle.None && token.PodeCair() == false)
            {
                Parado = false;

                break;
            }
        }

        return Parado;
    }

    public bool HasMovementsAvailable()
    {
        // Always true outside challenge mode. In challenge mode it is true while moves used are
        // below the limit; for example, with a limit of 20 it is true at 19 used and false at 20.
        return Main.main.Player.SaveData.GameMode != GameMode.gmChallenge || (Main.main.Player.SaveData.GameMode == GameMode.gmChallenge && (Info.MovementsLimit - board.Statistics.Movements) > 0);
    }

    public bool HasTimeLeft()
    {
        // Always true outside timed mode. In timed mode it compares against the float play time,
        // so any fraction of a second left still counts.
        return Main.main.Player.SaveData.GameMode != GameMode.gmTimed || (Main.main.Player.SaveData.GameMode == GameMode.gmTimed && (Info.TimeLimit - board.Statistics.TimePlaying) > 0);
    }
}
