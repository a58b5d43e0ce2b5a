/*
 * Models one cell of the match board: it holds the cell's token reference and draws the tile
 * background, up to four border overlays, a gold-tile marker and a focus highlight, and it answers
 * the fall and spawn questions the board asks about the cell. Neighbours are not stored; they are
 * looked up through Board.board by column and row offsets, and row numbers grow downward. Init
 * resets and positions the tab, and the BoardTabSave overload then restores saved flags and spawns
 * the saved token. Each FixedUpdate shows or hides the sprite, gold marker and token from the lock
 * state, counts down timers and refills empty spawn cells. QuebraSeTiverAlgo applies a hit to an
 * obstacle token, and UnlockLock clears a key lock and fades the revealed tabs in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;
using TWD.UI;

public class BoardTab : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// SpriteTokenGold is the gold-tile marker. The four border sprites are overlay slots that
    /// AddBorder fills in order, and border1Sprite is also driven directly by Border2.
    /// </summary>
    [Header("Editor")] public SpriteRenderer SpriteTokenGold;
    public SpriteRenderer SpriteTokenGoldCover;
    public SpriteRenderer TabSprite;
    public SpriteRenderer border1Sprite;
    public SpriteRenderer border2Sprite;
    public SpriteRenderer border3Sprite;
    public SpriteRenderer border4Sprite;
    public SpriteRenderer spriteFocused;
    /// <summary>
    /// These labels are switched on only in editor mode, by FixedUpdate, to show NoSpawn,
    /// Emptyatstart and the Locked group.
    /// </summary>
    public TextMeshPro labelEmptyEditor;
    public TextMeshPro labelNoSpawnEditor;
    public TextMeshPro EditorLabel;

    /// <summary>
    /// Seconds during which PodeCairAqui refuses a falling token. FixedUpdate counts it down only
    /// while it is positive.
    /// </summary>
    [Header("Config")] public float FallBlockedTickCount;
    /// <summary>
    /// Random per-tab delay before a spawn cell may try a level item. It is re-rolled to 0–0.3 s
    /// whenever it drops below zero.
    /// </summary>
    public float SpawnLevelitemTickCount;
    /// <summary>
    /// Hit cooldown in seconds. QuebraSeTiverAlgo ignores hits while it is above zero and sets it
    /// to 1 after most breaks. FixedUpdate lowers it every step with no floor, so any non-positive
    /// value allows the next hit.
    /// </summary>
    public float NaoPodeChecarQuebraAgora;

    [Header("Runtime")] public Transform CachedTransform;

    public Board Board;

    /// <summary>
    /// Serialized backing store for Token, so the current token shows in the inspector.
    /// </summary>
    [SerializeField] private Token _token;

    public Token Token
    {
        get { return _token; }
        set { _token = value; }
    }

    /// <summary>
    /// Sprite name drawn on TabSprite itself in place of the tile. Border1 and Border2 are compared
    /// against "" across the file to decide whether a tab has a border.
    /// </summary>
    private string _border1;
    private string _border2;
    /// <summary>
    /// Corner flags. Setting one to true adds the b5–b8 overlay through AddBorder. Setting one to
    /// false only clears the flag and leaves any overlay already shown.
    /// </summary>
    private bool _quina1;
    private bool _quina2;
    private bool _quina3;
    private bool _quina4;
    private bool _visible;

    public bool NoSpawn;

    public bool Wood;

    /// <summary>
    /// Each neighbour is read fresh from the board by offset. Top is Linha - 1, so row 0 is the top
    /// row, which matches the y position Init computes.
    /// </summary>
    public BoardTab Left
    {
        get { return Board.board.BoardTabinColunaLinha(Coluna - 1, Linha); }
    }

    public BoardTab TopLeft
    {
        get { return Board.board.BoardTabinColunaLinha(Coluna - 1, Linha - 1); }
    }

    public BoardTab Right
    {
        get { return Board.board.BoardTabinColunaLinha(Coluna + 1, Linha); }
    }

    public BoardTab TopRight
    {
        get { return Board.board.BoardTabinColunaLinha(Coluna + 1, Linha - 1); }
    }

    public BoardTab Top
    {
        get { return Board.board.BoardTabinColunaLinha(Coluna, Linha - 1); }
    }

    public BoardTab Down
    {
        get { return Board.board.BoardTabinColunaLinha(Coluna, Linha + 1); }
    }

    public BoardTab DownLeft
    {
        get { return Board.board.BoardTabinColunaLinha(Coluna - 1, Linha + 1); }
    }

    public BoardTab DownRight
    {
        get { return Board.board.BoardTabinColunaLinha(Coluna + 1, Linha + 1); }
    }

    /// <summary>
    /// Spawn cells are refilled in FixedUpdate when empty. They also end the column scans in
    /// PodeReceberEscorrendoLaterais and PodeCairObjetoVerticalmente.
    /// </summary>
    public bool Spawn { get; set; }   
    /// <summary>
    /// Last TabSprite colour copied to the overlays. UpdateColors compares against it so it only
    /// copies when the colour changes.
    /// </summary>
    public Color OldColor;
    public bool Emptyatstart;
    /// <summary>
    /// Gold count. Any value above zero shows the marker in FixedUpdate. A saved value of 2 is
    /// reduced to 1, and KillGoldTile resets it to 0.
    /// </summary>
    public int GoldTile;
    /// <summary>
    /// Coluna and Linha are the indices of this tab in Board.Tabs[Coluna, Linha].
    /// </summary>
    public int Coluna;
    public int Linha;
    /// <summary>
    /// Lock group: 0 means none, and 1–4 tie the tab to Board.board.Key1Locked–Key4Locked. The tab
    /// stays hidden while its group's flag is true. In the editor it is set with keys 1–4 and
    /// cleared with Q.
    /// </summary>
    public int Locked;

    public bool Visible
    {
        get { return _visible; }
        // Outer-ring tabs, where CanBeEdited is false, are forced invisible whatever value is
        // assigned. In editor mode the renderer stays on and shows either the tile or the grid
        // sprite. In play the renderer simply follows the visibility.
        set
        {
            if (!CanBeEdited())
            {
                _visible = false;
            }
            else
            {
                _visible = value;
            }

            if (Board.board.EditorMode)
            {
                if (_visible)
                {
                    TabSprite.sprite = Board.board.getTokenSprite("tile1");
                }
                else
                {
                    TabSprite.sprite = Board.board.getTokenSprite("tab_grid");
                }


                TabSprite.GetComponent<Renderer>().enabled = true;
            }
            else
            {
                TabSprite.GetComponent<Renderer>().enabled = _visible;
            }
        }
    }

    public bool Quina1
    {
        get { return _quina1; }
        set
        {
            _quina1 = value;
            if (_quina1)
            {
                AddBorder("b5");
            }
        }
    }

    public bool Quina2
    {
        get { return _quina2; }
        set
        {
            _quina2 = value;
            if (_quina2)
            {
                AddBorder("b6");
            }
        }
    }

    public bool Quina3
    {
        get { return _quina3; }
        set
        {
            _quina3 = value;
            if (_quina3)
            {
                AddBorder("b7");
            }
        }
    }

    public bool Quina4
    {
        get { return _quina4; }
        set
        {
            _quina4 = value;
            if (_quina4)
            {
                AddBorder("b8");
            }
        }
    }

    public string Border1
    {
        get { return _border1; }
        // A non-empty name replaces the tile sprite and forces its renderer on. Otherwise the tile
        // comes back in play, and in the editor an invisible tab shows the grid sprite.
        set
        {
            _border1 = value;
            if (_border1 != "")
            {
                TabSprite.sprite = Board.board.getTokenSprite(_border1);

                TabSprite.GetComponent<Renderer>().enabled = true;
            }
            else
            {
                if (Board.board.EditorMode != true || Visible)
                {
                    TabSprite.sprite = Board.board.getTokenSprite("tile1");
                }
                else
                {
                    TabSprite.sprite = Board.board.getTokenSprite("tab_grid");
                }
            }
        }
    }

    public string Border2
    {
        get { return _border2; }
        // Uses border1Sprite, the same slot AddBorder fills first, so clearing Border2 also hides
        // a corner overlay that AddBorder placed there.
        set
        {
            _border2 = value;
            if (_border2 != "")
            {
                border1Sprite.sprite = Board.board.getTokenSprite(_border2);

                border1Sprite.gameObject.SetActive(true);
            }
            else
            {
                border1Sprite.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Focus is stored once on the board, so at most one tab is focused at a time across all tabs.
    /// </summary>
    public static BoardTab TabFocused
    {
        get { return Board.board.TabFocused; }
        set { Board.board.TabFocused = value; }
    }

    #endregion

    #region Functions

    /// <summary>
    /// Puts the sprite into the first inactive slot of border1Sprite–border4Sprite and stops there.
    /// For example, if slot 1 is active and slot 2 is not, "b6" lands in slot 2. When all four
    /// slots are active the call does nothing, and an empty name never activates a slot. Slot use
    /// is judged by activeSelf, so OnSpawned hiding all four makes filling start again at slot 1.
    /// </summary>
    public void AddBorder(string _border)
    {
        if (!border1Sprite.gameObject.activeSelf)
        {
            if (_border != "")
            {
                border1Sprite.sprite = Board.board.getTokenSprite(_border);
                border1Sprite.gameObject.SetActive(true);
            }


            return;
        }

        if (!border2Sprite.gameObject.activeSelf && _border != "")
        {
            border2Sprite.sprite = Board.board.getTokenSprite(_border);
            border2Sprite.gameObject.SetActive(true);
            return;
        }

        if (!border3Sprite.gameObject.activeSelf && _border != "")
        {
            border3Sprite.sprite = Board.board.getTokenSprite(_border);
            border3Sprite.gameObject.SetActive(true);
            return;
        }

        if (!border4Sprite.gameObject.activeSelf && _border != "")
        {
            border4Sprite.sprite = Board.board.getTokenSprite(_border);
            border4Sprite.gameObject.SetActive(true);
            return;
        }
    }


    private void Awake()
    {
        CachedTransform = transform;
    }

    private void Start()
    {
    }

    public void OnDisable()
    {
    }

    /// <summary>
    /// Pressing F flips TokenFixo on the token of the currently focused tab. This is read per frame
    /// in Update because key-down events can be missed in FixedUpdate.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
            if (TabFocused == this && Token)
            {
                Token.TokenFixo = !Token.TokenFixo;
            }
        }
    }

    private void FixedUpdate()
    {
        NaoPodeChecarQuebraAgora -= Time.fixedDeltaTime;
        CheckFocoPoder();
        // The tile stays drawn on a hidden or locked tab if it carries a border, so borders around
        // locked areas remain visible.
        if (IsInvisibleOrLocked() == false || Border1 != "" || Border2 != "")
        {
            TabSprite.gameObject.SetActive(true);
        }
        else
        {
            TabSprite.gameObject.SetActive(false);
        }

        if (GoldTile > 0 && IsInvisibleOrLocked() == false)
        {
            SpriteTokenGold.gameObject.SetActive(true);
        }
        else
        {
            SpriteTokenGold.gameObject.SetActive(false);
        }


        // The token is deactivated together with its tab while the tab is hidden or locked, and it
        // comes back when the tab is unlocked.
        if (Token)
        {
            if (IsInvisibleOrLocked() == false)
            {
                Token.gameObject.SetActive(true);
            }
            else
            {
                Token.gameObject.SetActive(false);
            }
        }


        if (FallBlockedTickCount > 0)
        {
            FallBlockedTickCount -= Time.fixedDeltaTime;
        }

        // Spawn tabs each re-roll their own delay once it goes negative. This staggers level-item
        // attempts among spawn cells.
        if (Spawn)
        {
            if (SpawnLevelitemTickCount < 0)
            {
                SpawnLevelitemTickCount = Random.Range(0f, 0.3f);
            }


            SpawnLevelitemTickCount -= Time.deltaTime;
        }

        // An empty spawn cell tries a level item only when the board is under MaxLevelItems, more
        // than 2 s have passed since the last one, the local delay has run out and
        // SpawnLevelItemMinSpawn has counted down to zero. On success the timer is reset and the
        // step ends early, skipping the colour and label updates. In every other case a normal
        // token is spawned. Only the branch without room for a level item also asks the board to
        // re-check falls.
        if (Board.SpawnActive && Spawn && Token == null)
        {
            if (Board.board.Info.MaxLevelItems > Board.board.LevelItemsList.Count && Board.board.LastLevelItemTickCount > 2f)
            {
                if (SpawnLevelitemTickCount <= 0 && Board.board.SpawnLevelItemMinSpawn <= 0 && SpawnTokenLevelItem())
                {
                    Board.board.LastLevelItemTickCount = 0;
                    return;
                }
                else
                {
                    SpawnToken(true, TipoToken.Token);
                }
            }
            else
            {
                SpawnToken(true, TipoToken.Token);
                Board.board.VerificaQuedas();
            }
        }

        UpdateColors();


        // Editor overlay: the NoSpawn and empty-at-start labels, plus the lock group number when
        // Locked is above zero.
        if (Board.EditorMode)
        {
            labelNoSpawnEditor.gameObject.SetActive(NoSpawn);
            labelEmptyEditor.gameObject.SetActive(Emptyatstart);
            EditorLabel.gameObject.SetActive(Locked > 0);
            EditorLabel.text = Locked.ToString();
        }
    }

    /// <summary>
    /// Returns true when the tab should be treated as absent. Key tokens count as shown even on an
    /// invisible tab, because this check comes first. Otherwise an invisible tab is hidden, and a
    /// visible tab is hidden only while the board flag of its Locked group (1–4) is set. Locked 0
    /// never hides a tab.
    /// </summary>
    public bool IsInvisibleOrLocked()
    {
        if (Token != null &&
            (Token.Info.TipoToken == TipoToken.Key1 || Token.Info.TipoToken == TipoToken.Key2 ||
             Token.Info.TipoToken == TipoToken.Key3 || Token.Info.TipoToken == TipoToken.Key4))
        {
            return false;
        }

        if (Visible)
        {
            if (Locked == 1 && Board.board.Key1Locked)
            {
                return true;
            }

            if (Locked == 2 && Board.board.Key2Locked)
            {
                return true;
            }

            if (Locked == 3 && Board.board.Key3Locked)
            {
                return true;
            }

            if (Locked == 4 && Board.board.Key4Locked)
            {
                return true;
            }
        }
        else
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Copies TabSprite's colour, alpha included, onto every overlay and onto the token's Rock and
    /// Key renderers. This lets the FadeIn and FadeOut tweens on TabSprite carry over step by step
    /// through FixedUpdate. The OldColor comparison skips the copy on frames with no change.
    /// </summary>
    private void UpdateColors()
    {
        if (TabSprite.color != OldColor)
        {
            SpriteTokenGold.color = TabSprite.color;
            SpriteTokenGoldCover.color = TabSprite.color;
            border1Sprite.color = TabSprite.color;
            border2Sprite.color = TabSprite.color;
            border3Sprite.color = TabSprite.color;
            border4Sprite.color = TabSprite.color;
            spriteFocused.color = TabSprite.color;

            if (Token)
            {
                Token.Rock.color = TabSprite.color;
                Token.Key.color = TabSprite.color;
            }

            OldColor = TabSprite.color;
        }
    }

    /// <summary>
    /// Shuffles the shared objectives list in place, seeded with the whole second of Time.time,
    /// then spawns the first outstanding level item. Items already on the board count toward the
    /// target: with Qtde 5, QtdeCompleted 3 and 2 matching sprites on the board, 3 + 2 is not below
    /// 5, so that objective is skipped. Returns false when no objective still needs items.
    /// </summary>
    private bool SpawnTokenLevelItem()
    {
        GameUtils.Shuffle(LevelObjectives.instance.Objectives, new System.Random((int) Time.time));

        foreach (LevelObjective _objective in LevelObjectives.instance.Objectives)
        {
            if (_objective.ObjectiveType == ObjectiveType.LevelItem &&
                _objective.ObjectiveItem.QtdeCompleted < _objective.ObjectiveItem.Qtde)
            {
                int current = 0;
                for (int i = 0; i < Board.board.LevelItemsList.Count; i++)
                {
                    if (Board.board.LevelItemsList[i].ItemSprite.sprite.name == _objective.ObjectiveItem.Item)
                    {
                        current++;
                    }
                }

                if (_objective.ObjectiveItem.QtdeCompleted + current < _objective.ObjectiveItem.Qtde)
                {
                    SpawnToken(true, TipoToken.LevelItem, Board.board.LevelItemSprite(_objective.ObjectiveItem.Item));
                    return true;
                }
            }
        }

        return false;
    }


    /// <summary>
    /// Clears this tab's highlight whenever the board reports no token in focus.
    /// </summary>
    private void CheckFocoPoder()
    {
        if (!Board.board.TokenEmFoco)
        {
            if (spriteFocused.gameObject.activeSelf)
            {
                spriteFocused.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Any existing token is despawned first, so a tab never holds two. During play each spawn
    /// counts SpawnLevelItemMinSpawn down, which gates the level-item branch in FixedUpdate.
    /// Visible = true still leaves outer-ring tabs invisible. The new token comes from the
    /// "BoardItems" pool and is initialised with this tab. The method returns the tab's Token
    /// property, not the local tokenSpawn.
    /// </summary>
    public Token SpawnToken(bool FadeIn = false, TipoToken _tipo = TipoToken.Token, Sprite LevelItemSprite = null)
    {
        if (Token != null)
        {
            Token.Despawn();
        }

        if (Board.board.isPlaying())
        {
            Board.board.SpawnLevelItemMinSpawn--;
        }

        Visible = true;

        Board.board.LastSpawnTickCount = 0f;
        Token tokenSpawn = PoolManager.Pools["BoardItems"].Spawn("Token").gameObject.GetComponent<Token>();
        tokenSpawn.Init(this, FadeIn, _tipo, LevelItemSprite);

        return Token;
    }


    /// <summary>
    /// Resets the tab to an empty, invisible cell. Position is x = TabWidth·Coluna and y =
    /// TabHeight·(13 − Linha), so row 0 sits at 13 tab heights and row 13 at 0. In play the tile
    /// starts fully transparent until FadeIn. Configure runs last, while the tab is still
    /// invisible, so the gold marker ends up hidden.
    /// </summary>
    public void Init(Board _board, int _coluna, int _linha)
    {
        Board = _board;
        Coluna = _coluna;
        Linha = _linha;
        Border1 = "";
        Border2 = "";
        border2Sprite.gameObject.SetActive(false);
        Emptyatstart = false;
        GoldTile = 0;
        Visible = false;
        NoSpawn = false;
        transform.localPosition =
            new Vector3(Board.Info.TabWidth * Coluna, Board.Info.TabHeight * (13 - Linha), 1f); // z = 1f
        name = "Tab" + Coluna + "_" + Linha;

        if (!Board.board.EditorMode)
        {
            TabSprite.color = new Color(1, 1, 1, 0f);
        }

        Configure();
    }

    /// <summary>
    /// Rebuilds a saved cell on top of the plain Init. The tab is made visible before Configure
    /// runs, so a saved gold tile can now show. Each token type is tested in turn and the matching
    /// one is spawned.
    /// </summary>
    public void Init(Board _board, BoardTabSave _save)
    {
        Init(_board, _save.Coluna, _save.Linha);
        Emptyatstart = _save.EmptyAtStart;
        GoldTile = _save.TokenSpecial;
        if (GoldTile == 2)
        {
            GoldTile = 1;
        }

        Visible = true;
        NoSpawn = _save.NoSpawn;
        Configure();
        if (_save.TipoToken == TipoToken.LevelItem)
        {
            SpawnToken(false, TipoToken.LevelItem, Board.board.LevelItemSprite(_save.Token));
        }

        if (_save.TipoToken == TipoToken.Rock)
        {
            SpawnToken(false, TipoToken.Rock);
        }

        if (_save.TipoToken == TipoToken.Gate)
        {
            SpawnToken(false, TipoToken.Gate);
        }

        if (_save.TipoToken == TipoToken.Imp)
        {
            SpawnToken(false, TipoToken.Imp);
        }

        if (_save.TipoToken == TipoToken.Metal)
        {
            SpawnToken(false, TipoToken.Metal);
        }

        if (_save.TipoToken == TipoToken.PowerUp01)
        {
            SpawnToken(false, TipoToken.PowerUp01);
        }

        if (_save.TipoToken == TipoToken.PowerUp02)
        {
            SpawnToken(false, TipoToken.PowerUp02);
        }

        if (_save.TipoToken == TipoToken.PowerUp03A)
        {
            SpawnToken(false, TipoToken.PowerUp03A);
        }

        if (_save.TipoToken == TipoToken.PowerUp03B)
        {
            SpawnToken(false, TipoToken.PowerUp03B);
        }

        if (_save.TipoToken == TipoToken.Key1)
        {
            SpawnToken(false, TipoToken.Key1);
        }

        if (_save.TipoToken == TipoToken.Key2)
        {
            SpawnToken(false, TipoToken.Key2);
        }

        if (_save.TipoToken == TipoToken.Key3)
        {
            SpawnToken(false, TipoToken.Key3);
        }

        if (_save.TipoToken == TipoToken.Key4)
        {
            SpawnToken(false, TipoToken.Key4);
        }

        if (_save.TipoToken == TipoToken.Lock1)
        {
            SpawnToken(false, TipoToken.Lock1);
        }

        if (_save.TipoToken == TipoToken.Lock2)
        {
            SpawnToken(false, TipoToken.Lock2);
        }

        if (_save.TipoToken == TipoToken.Lock3)
        {
            SpawnToken(false, TipoToken.Lock3);
        }

        if (_save.TipoToken == TipoToken.Lock4)
        {
            SpawnToken(false, TipoToken.Lock4);
        }

        // A plain token is spawned here only when there is no obstacle pattern, and it is then
        // switched to the saved _save.Token. Cells with a pattern get their token in the block
        // below.
        if (_save.TipoToken == TipoToken.Token && _save.PresoPattern == TabObstacle.None)
        {
            SpawnToken(false, TipoToken.Token);
            Token.TrocaTipo(_save.Token);
        }

        // The six power-up tokens (PowerUpHammer to PowerUpWhirlwind) are the values right after
        // Bigrock_08; this relies on the order of the TipoToken enum. Big-rock pieces are not
        // spawned here: the centre's BigRock pattern below spawns them.
        if (_save.TipoToken > TipoToken.Bigrock_08 && _save.TipoToken <= TipoToken.PowerUpWhirlwind)
        {
            SpawnToken(false, _save.TipoToken);
        }

        // For a patterned cell, a plain token is created if none exists yet. The saved kind is
        // applied only when the token is fixed, so a non-fixed token keeps whatever kind it
        // spawned with. The fixed flag and the pattern are applied in both cases.
        if (_save.PresoPattern != TabObstacle.None)
        {
            if (Token == null)
            {
                SpawnToken(false, TipoToken.Token);
            }

            if (_save.TokenFixo)
            {
                Token.TrocaTipo(_save.Token);
            }

            Token.TokenFixo = _save.TokenFixo;
            Token.PresoPattern = _save.PresoPattern;
        }
    }

    /// <summary>
    /// Unlike FixedUpdate, which checks GoldTile &gt; 0, this shows the marker only when GoldTile
    /// is exactly 1 and the tab is shown.
    /// </summary>
    public void Configure()
    {
        if (GoldTile == 1 && IsInvisibleOrLocked() == false)
        {
            SpriteTokenGold.gameObject.SetActive(true);
        }
        else
        {
            SpriteTokenGold.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fades the marker from alpha 0 to 0.7 over 2 s and back again with one yoyo loop, 4 s in all.
    /// It has no effect when GoldTile is 0.
    /// </summary>
    public void GlowGoldTile()
    {
        if (GoldTile > 0)
        {
            SpriteTokenGold.gameObject.SetActive(true);

            SpriteTokenGold.color = new Color(1, 1, 1, 0f);
            DOTween.ToAlpha(() => SpriteTokenGold.color, x => SpriteTokenGold.color = x, 0.7f, 2f).SetLoops(2, LoopType.Yoyo);
        }
    }


    /// <summary>
    /// True only for a present token whose own PodeCair() says it cannot fall. An empty tab gives
    /// false.
    /// </summary>
    public bool TemTokenNaoPodeCair()
    {
        if (Token != null)
        {
            if (Token.PodeCair() == false)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Scans this column from the tab's own row upward to row 0, and the first deciding cell gives
    /// the answer. The result is true when something above stops straight refills: a hidden or
    /// locked tab, a Gate, Imp or Rock, a token that cannot fall, or one with a fall lock. It is
    /// false when a blocked token, a falling token or a spawn cell comes first. Blocked is tested
    /// before the other token checks, so a blocked token gives false. An invisible tab, a row past
    /// the last, or a scan that reaches the top undecided all give false.
    /// </summary>
    public bool PodeReceberEscorrendoLaterais()
    {
        if (!Visible)
        {
            return false;
        }

        if (Linha > Board.Info.TotalLinhas - 1)
        {
            return false;
        }

        for (int y = Linha; y >= 0; y--)
        {
            if (Board.Tabs[Coluna, y].IsInvisibleOrLocked())
            {
                return true;
            }

            if (Board.Tabs[Coluna, y].Token)
            {
                if (Board.Tabs[Coluna, y].Token.Info.TipoToken == TipoToken.Gate ||
                    Board.Tabs[Coluna, y].Token.Info.TipoToken == TipoToken.Imp ||
                    Board.Tabs[Coluna, y].Token.Info.TipoToken == TipoToken.Rock)
                {
                    return true;
                }
            }

            if (Board.Tabs[Coluna, y].Token && Board.Tabs[Coluna, y].Token.Blocked)
            {
                return false;
            }

            if (Board.Tabs[Coluna, y].TemAlgo() && Board.Tabs[Coluna, y].Token.Info.PodeCair == false)
            {
                return true;
            }

            if (Board.Tabs[Coluna, y].TemAlgo() && Board.Tabs[Coluna, y].Token.TemAlgumaTravaParaCair())
            {
                return true;
            }

            if (Board.Tabs[Coluna, y].TemAlgo() && Board.Tabs[Coluna, y].Token.Info.PodeCair)
            {
                return false;
            }

            if (Board.Tabs[Coluna, y].Spawn)
            {
                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// A falling token may land only on a visible, unlocked, empty tab with no Border1 and no
    /// fall-block time left.
    /// </summary>
    public bool PodeCairAqui()
    {
        if (Visible && IsInvisibleOrLocked() == false && Token == null && Border1 == "" && TemTokenNaoPodeCair() == false &&
            FallBlockedTickCount <= 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// TemAlgo is true for any token. TemToken below is true only for the plain Token kind.
    /// </summary>
    public bool TemAlgo()
    {
        if (Token != null)
        {
            return true;
        }

        return false;
    }

    public bool TemToken()
    {
        if (Token != null)
        {
            if (Token.Info.TipoToken == TipoToken.Token)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks for combinations only when the token allows it. Empty tabs are ignored.
    /// </summary>
    public void CheckCombinadosCom()
    {
        if (Token != null)
        {
            if (Token.PodeCombinar())
            {
                Token.CheckCombinandoCom();
            }
        }
    }

    /// <summary>
    /// Looks only at visibility. A visible tab that is key-locked is not reported as blocked here.
    /// </summary>
    public bool IsBlocked()
    {
        return !Visible;
    }

    /// <summary>
    /// Projects the tab's world position to the screen through the board camera, then back to world
    /// space through the interface camera. The screen point's z, its depth from the board camera,
    /// is used as the depth for the second conversion.
    /// </summary>
    public Vector3 PositionCameraInterface()
    {
        Vector3 position = Board.board.BoardCamera.WorldToScreenPoint(transform.position);
        position = LevelInterface.instance.CameraInterface.GetComponent<Camera>().ScreenToWorldPoint(position);
        return position;
    }

    /// <summary>
    /// Walks the rows above this one, excluding its own, and fails at the first spawn tab or
    /// invisible tab. It succeeds when the top is reached, including at once for row 0, where the
    /// loop never runs.
    /// </summary>
    public bool PodeCairObjetoVerticalmente()
    {
        for (int y = Linha - 1; y >= 0; y--)
        {
            if (Board.Tabs[Coluna, y].Spawn)
            {
                return false;
            }

            if (Board.Tabs[Coluna, y].Visible == false)
            {
                return false;
            }
        }

        return true;
    }

    public bool TemObjectoPodePular()
    {
        if (TemAlgo() && Token.Info.PodeCair == false)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Lowers TabSprite's z angle by 90°, a quarter turn clockwise as seen by a camera looking
    /// along +z.
    /// </summary>
    public void RotacionaDireita()
    {
        TabSprite.transform.eulerAngles = new Vector3(0, 0, TabSprite.transform.eulerAngles.z - 90f);
    }

    /// <summary>
    /// Returns true when the hit was used on the tab's token. The hit is refused when the tab is
    /// empty, during the cooldown, when the token's non-zero BlockedID equals _BlockedID, or when
    /// the tab is hidden or locked.
    /// </summary>
    public bool QuebraSeTiverAlgo(int _BlockedID = 0)
    {
        if (Token == null)
        {
            return false;
        }

        if (NaoPodeChecarQuebraAgora > 0 || (Token != null && Token.BlockedID > 0 && Token.BlockedID == _BlockedID) || IsInvisibleOrLocked())
        {
            return false;
        }

        // An Imp is killed and the cooldown starts, but this branch does not return, so the result
        // comes from the checks below.
        if (Token && Token.Info.TipoToken == TipoToken.Imp)
        {
            Token.KillImp();
            NaoPodeChecarQuebraAgora = 1f;
        }


        // Big rocks break in two stages. A piece whose name contains "_1" switches to the matching
        // "_2" sprite and stays in place, and no cooldown is set. A second-stage piece scores 200
        // and is removed when its shake finishes.
        if (Token &&
            (Token.Info.TipoToken == TipoToken.Bigrock_01 || Token.Info.TipoToken == TipoToken.Bigrock_02 ||
             Token.Info.TipoToken == TipoToken.Bigrock_03
             || Token.Info.TipoToken == TipoToken.Bigrock_04 || Token.Info.TipoToken == TipoToken.Bigrock_05 ||
             Token.Info.TipoToken == TipoToken.Bigrock_06
             || Token.Info.TipoToken == TipoToken.Bigrock_07 || Token.Info.TipoToken == TipoToken.Bigrock_08))
        {
            if (Token.tokenname.Contains("_1"))
            {
                switch (Token.Info.TipoToken)
                {
                    case TipoToken.Bigrock_01:
                        Token.Rock.sprite = Board.board.getTokenSprite("bigrock_01_2");
                        break;
                    case TipoToken.Bigrock_02:
                        Token.Rock.sprite = Board.board.getTokenSprite("bigrock_02_2");
                        break;
                    case TipoToken.Bigrock_03:
                        Token.Rock.sprite = Board.board.getTokenSprite("bigrock_03_2");
                        break;
                    case TipoToken.Bigrock_04:
                        Token.Rock.sprite = Board.board.getTokenSprite("bigrock_04_2");
                        break;
                    case TipoToken.Bigrock_05:
                        Token.Rock.sprite = Board.board.getTokenSprite("bigrock_05_2");
                        break;
                    case TipoToken.Bigrock_06:
                        Token.Rock.sprite = Board.board.getTokenSprite("bigrock_06_2");
                        break;
                    case TipoToken.Bigrock_07:
                        Token.Rock.sprite = Board.board.getTokenSprite("bigrock_07_2");
                        break;
                    case TipoToken.Bigrock_08:
                        Token.Rock.sprite = Board.board.getTokenSprite("bigrock_08_2");
                        break;
                    // The outer condition already limits the type to the eight big-rock values, so
                    // the default case cannot be reached from here.
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // The name is updated so the next hit no longer matches "_1" and takes the removal
                // path.
                Token.tokenname = Token.Rock.sprite.name;
                
                Token.Rock.transform.DOKill(true);
                Token.Rock.transform.DOShakeScale(0.1f, 0.1f, 10, 90, true).SetLoops(2, LoopType.Yoyo);
                PoolManager.Pools["BoardItems"].Spawn("rock_break_big", transform.position, Quaternion.identity);


                MasterAudio.PlaySound("bigrock");
            }
            else
            {
                ScoreEffect.Spawn(200, transform.position, 1);
                PoolManager.Pools["BoardItems"].Spawn("rock_break_big", transform.position, Quaternion.identity);

                if (Token != null && Token.Rock != null)
                {
                    Token.Rock.transform.DOKill(true);
                    if (Token != null && Token.Rock != null)
                    {
                        // Despawning, clearing Token and updating the big-rock borders wait for
                        // the shake to finish. During that time the tab still holds the token.
                        Token.Rock.transform.DOShakeScale(0.1f, 0.1f, 10, 90, true).SetLoops(2, LoopType.Yoyo).OnComplete(
                            () =>
                            {
                                Token.Despawn();
                                NaoPodeChecarQuebraAgora = 1f;
                                Board.board.UpdateBigRockBorders();
                                MasterAudio.PlaySound("bigrock");
                                Token = null;
                            });
                    }
                }
            }

            return true;
        }


        // Metal handles its own destruction in KillMetal. No cooldown is set for it here.
        if (Token && Token.Info.TipoToken == TipoToken.Metal)
        {
            Token.KillMetal();
            return true;
        }

        // Rocks also take two hits: "rock_01" turns into "rock_02", and any other rock sprite
        // scores 200 and is despawned. Both paths start the 1 s cooldown.
        if (Token && Token.Info.TipoToken == TipoToken.Rock)
        {
            MasterAudio.PlaySound("sfx_rock_break");

            if (Token.tokenSprite.sprite.name == "rock_01")
            {
                PoolManager.Pools["BoardItems"].Spawn("rock_break", transform.position, Quaternion.identity);
                Token.tokenSprite.sprite = Board.board.getTokenSprite("rock_02");
            }
            else
            {
                ScoreEffect.Spawn(200, transform.position, 1);
                PoolManager.Pools["BoardItems"].Spawn("rock_break", transform.position, Quaternion.identity);
                Token.Despawn();
            }

            NaoPodeChecarQuebraAgora = 1f;

            return true;
        }

        // A gate scores 100 and is raised to sorting order 200 so its break animation draws above
        // its neighbours. It is then marked blocked and breaks through ScaleAndBreakeGate.
        if (Token && Token.Info.TipoToken == TipoToken.Gate)
        {
            ScoreEffect.Spawn(100, transform.position, 1);
            Token.tokenSprite.sortingOrder = 200;
            MasterAudio.PlaySound("sfx_wood_squeak");


            Token.SetBlocked("gatebreak");
            Token.ScaleAndBreakeGate();

            NaoPodeChecarQuebraAgora = 1f;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Only the tab's gold state decides what happens here.
    /// </summary>
    public void KillSpecialTokenIfPossible(Token _token)
    {
        if (GoldTile > 0)
        {
            KillGoldTile();
        }
    }

    /// <summary>
    /// The decrement followed by setting 0 clears the gold fully whatever its count. The objective
    /// then advances by one. The save key joins level, column and row, so level 12, column 3, row 5
    /// records "12_3_5".
    /// </summary>
    public void KillGoldTile()
    {
        GoldTile--;

        CoinBonus.Spawn(50, Board.board.BoardToInterfacePos(transform.position), 0f);


        MasterAudio.PlaySound("sfx_gold");
        SpriteTokenGold.gameObject.SetActive(false);
        GoldTile = 0;
        Board.board.Objectives.GoldTile.QtdeCompleted++;
        Main.main.Player.SaveData.GoldCollected.Add(Main.main.Player.SaveData.Level + "_" + Coluna + "_" + Linha);
    }

    /// <summary>
    /// Keeps the tile's RGB, drops alpha to 0 and tweens it to 1 over _time after _delay.
    /// UpdateColors pushes the transparent start to the overlays at once. The later tween steps are
    /// copied by FixedUpdate.
    /// </summary>
    public void FadeIn(float _delay, float _time = 0.3f)
    {
        TabSprite.color = new Color(TabSprite.color.r,TabSprite.color.g,TabSprite.color.b, 0f);
        DOTween.ToAlpha(() => TabSprite.color, x => TabSprite.color = x, 1f, _time).SetDelay(_delay);
        
        if (Token)
        {
            Token.LevelItemParticle.Play();
        }

        UpdateColors();
    }

    /// <summary>
    /// Tweens the tile's alpha from its current value to 0 over 0.3 s after _delay, and hides the
    /// highlight straight away.
    /// </summary>
    public void FadeOut(float _delay)
    {
        DOTween.ToAlpha(() => TabSprite.color, x => TabSprite.color = x, 0f, 0.3f).SetDelay(_delay);
       
        spriteFocused.gameObject.SetActive(false);

        if (Token)
        {
            Token.LevelItemParticle.Stop();
        }

        UpdateColors();
    }

    /// <summary>
    /// Only inner cells are editable; the outer ring never is. With 9 columns and 11 rows, only
    /// columns 1–7 and rows 1–9 return true.
    /// </summary>
    public bool CanBeEdited()
    {
        if (Coluna == 0 || Coluna == Board.board.Info.TotalColunas - 1 || Linha == 0 ||
            Linha == Board.board.Info.TotalLinhas - 1)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Resets per-use state. The collider is enabled only in editor mode, and Unity's OnMouse
    /// callbacks need a collider, so mouse focus and lock hotkeys work only while editing. All four
    /// overlay slots are hidden so AddBorder starts again from slot 1.
    /// </summary>
    public void OnSpawned()
    {
        Locked = 0;
        GetComponent<Collider>().enabled = Board.board.EditorMode;
        spriteFocused.gameObject.SetActive(false);
        TabSprite.sprite = Board.board.getTokenSprite(Board.board.EditorMode ? "tab_grid" : TileSprite());
        border1Sprite.GetComponent<Renderer>().enabled = true;
        border2Sprite.GetComponent<Renderer>().enabled = true;
        border1Sprite.gameObject.SetActive(false);
        border2Sprite.gameObject.SetActive(false);
        border3Sprite.gameObject.SetActive(false);
        border4Sprite.gameObject.SetActive(false);
    }

    public string TileSprite()
    {
        return "tile1";
    }

    /// <summary>
    /// Pointer events over UI elements are ignored, and focus is taken only while playing or
    /// editing.
    /// </summary>
    public void OnMouseEnter()
    {
        if (!EventSystem.current.IsPointerOverGameObject())
        {
            if (Board.board.Status == BoardStatus.bsPlaying || (Board.EditorMode == true))
            {
                TabFocused = this;
                spriteFocused.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Runs every frame while the cursor is over the tab. In the editor, holding 1–4 assigns that
    /// lock group and holding Q clears it. Focus is taken back if another tab took it.
    /// </summary>
    public void OnMouseOver()
    {
        if (Board.EditorMode)
        {
            if (Input.GetKey(KeyCode.Alpha1))
            {
                Locked = 1;
            }

            if (Input.GetKey(KeyCode.Alpha2))
            {
                Locked = 2;
            }

            if (Input.GetKey(KeyCode.Alpha3))
            {
                Locked = 3;
            }

            if (Input.GetKey(KeyCode.Alpha4))
            {
                Locked = 4;
            }

            if (Input.GetKey(KeyCode.Q))
            {
                Locked = 0;
            }
        }

        if (!EventSystem.current.IsPointerOverGameObject())
        {
            if (Board.board.Status == BoardStatus.bsPlaying || (Board.EditorMode == true))
            {
                if (TabFocused != this)
                {
                    TabFocused = this;
                    spriteFocused.gameObject.SetActive(true);
                }
            }
        }
    }

    public void OnMouseExit()
    {
        // A live tab converts to true, so this clears the board-wide focus to null.
        TabFocused = this ? null : this;
        spriteFocused.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the tab's token to the pool along with the tab.
    /// </summary>
    public void OnDespawned()
    {
        if (Token)
        {
            Token.Despawn();
        }
    }

    /// <summary>
    /// Requires a Lock1–Lock4 token on this tab. The local Locked, which shadows the field, records
    /// the group whose board flag is cleared.
    /// </summary>
    internal void UnlockLock()
    {
        int Locked = 0;
        if (Token.Info.TipoToken == TipoToken.Lock1)
        {
            Board.board.Key1Locked = false;
            Locked = 1;
        }

        if (Token.Info.TipoToken == TipoToken.Lock2)
        {
            Board.board.Key2Locked = false;
            Locked = 2;
        }

        if (Token.Info.TipoToken == TipoToken.Lock3)
        {
            Board.board.Key3Locked = false;
            Locked = 3;
        }

        if (Token.Info.TipoToken == TipoToken.Lock4)
        {
            Board.board.Key4Locked = false;
            Locked = 4;
        }


        MasterAudio.PlaySound("sfx_reveal");
        // Borders are rebuilt before the loop so that the border and corner values it reads are
        // current.
        Board.board.CreateBorders();
        // Fades in over 2 s every tab of the unlocked group and every tab that has a border or
        // corner. While doing so it rewrites each tab's Coluna and Linha from its array position.
        for (int y = 0; y <= Board.board.Info.TotalLinhas - 1; y++)
        {
            for (int x = Board.board.Info.TotalColunas - 1; x >= 0; x--)
            {
                if (Board.board.Tabs[x, y].Locked == Locked || Board.board.Tabs[x, y].Border1 != "" ||
                    Board.board.Tabs[x, y].Border2 != "" || Board.board.Tabs[x, y].Quina1 ||
                    Board.board.Tabs[x, y].Quina2 || Board.board.Tabs[x, y].Quina3 || Board.board.Tabs[x, y].Quina4)
                {
                    Board.board.Tabs[x, y].FadeIn(0.0f, 2f);
                    Board.board.Tabs[x, y].Coluna = x;
                    Board.board.Tabs[x, y].Linha = y;
                }
            }
        }


        // The lock token fades out over the same 2 s as the tabs and is removed when the
        // coroutine's wait ends.
        DOTween.To(() => Token.Alpha, x => Token.Alpha = x, 0f, 2f);

        Token.LockGlow.gameObject.SetActive(false);
        StartCoroutine(KillTokenIn(2f));
    }

    /// <summary>
    /// After _time seconds, detaches and despawns the current token. Token is checked again after
    /// Desanexa before despawning. A fresh token is spawned with a fade-in only when SpawnAnother
    /// is set.
    /// </summary>
    public IEnumerator KillTokenIn(float _time, bool SpawnAnother = false)
    {
        yield return new WaitForSeconds(_time);
        if (Token)
        {
            Token.Desanexa();
            if (Token)
            {
                Token.Despawn();
            }
        }

        if (SpawnAnother)
        {
            SpawnToken(true, TipoToken.Token);
        }
    }

    #endregion
}
