/*
 * Drives one piece on the match board: it is bound to a BoardTab, slides toward that tab's
 * position every frame, fades in and out, and is matched, exploded, collected or removed. After
 * the pool's OnSpawned reset, Init sets the type, tab and sprite. Player taps select a token and
 * swap it with a neighbour through TrocaPosicoes, and AcabouSwap then uses CheckCombinandoCom and
 * FazCombinacao to kill lines, merge them into a power-up, fire power-ups or undo the swap. Most
 * removals pass through Mata, the Morrendo fade, Extermina and Despawn, after which OnDespawned
 * spawns any follow-up and updates board lists, counters and objectives. Most shared state sits on
 * Board.board.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using PathologicalGames;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;
using TWD.UI;
/// <summary>
/// Instances come from the BoardItems pool and are reused, so every per-life field has to be put
/// back in OnSpawned. Board.board's TokenList, ImpList, LevelItemsList, Key1-Key4, Lock1-Lock4
/// slots and TotalTokensLivres are kept in step by Init, OnSpawned and OnDespawned.
/// </summary>
public class Token : MonoBehaviour
{
    /// <summary>
    /// Info holds the token's TipoToken, sprite name and PodeCair flag, and Init fills it through
    /// Info.Configure. Many checks here test ranges such as PowerUp01..PowerUp03B and Key1..Lock4,
    /// so they depend on the enum's member order.
    /// </summary>
    [Header("Config")]
    public TokenInfo Info;
    public SpriteRenderer tokenSprite;
    /// <summary>
    /// Overlay used only by the PowerUp01 explosion, where it fades the empty sprite in over the
    /// main one and is then turned off.
    /// </summary>
    public SpriteRenderer tokenSpriteUpLayer;
    /// <summary>
    /// Shows a level item; its sprite name is also the key used to match objectives, pick chest and
    /// power-up rewards, and report CrystalFound.
    /// </summary>
    public SpriteRenderer ItemSprite;
    public ParticleSystem LevelItemParticle;
    /// <summary>
    /// FocoPoder, FocoPoderTop and NotValid are switched every FixedUpdate from the
    /// LevelPowerUpBar's active power-up and its TokensAfetados list.
    /// </summary>
    public GameObject FocoPoder;
    public GameObject FocoPoderTop;
    public GameObject NotValid;
    /// <summary>
    /// Shown only in editor mode on keys and locks, giving their number and turning red when the
    /// matching lock or key is missing from the board.
    /// </summary>
    public TextMeshPro EditorLabel;
    public TextMeshPro LabelDebug;
    /// <summary>
    /// On a lock token, turned on when a key arrives and faded out before the tab is unlocked.
    /// </summary>
    public SpriteRenderer LockMask;
    public SpriteRenderer Rock;
    public SpriteRenderer LockGlow;
    public SpriteRenderer Key;
    /// <summary>
    /// Reset to false by OnSpawned; in editor mode it controls whether LabelDebug is visible.
    /// </summary>
    public bool TokenFixo = false;
    [Header("Obstacles")]
    public SpriteRenderer Obstacle;

    /// <summary>
    /// Aparecendo is true while fading in: Update raises Alpha until it reaches 1, then clears it
    /// and asks the board to check falls. While it is true the token cannot be focused, fall or be
    /// killed by Mata.
    /// </summary>
    [Header("Runtime")]
    public bool Aparecendo = true;
    /// <summary>
    /// Set while a swap or spawn tween moves or scales the token; it blocks focus, falling and
    /// Update's own sliding.
    /// </summary>
    public bool AnimandoTween = false;
    public string BlockedReason = "";
    public bool Caindo = false;
    /// <summary>
    /// Once set, Update lowers Alpha each frame and calls Extermina when it reaches zero;
    /// ExplodePowerUp also uses it as a guard against running twice.
    /// </summary>
    public bool Morrendo = false;
    /// <summary>
    /// A blocked token cannot be focused, fall, slide toward its tab in Update or be taken again by
    /// KillMatch.
    /// </summary>
    public bool Blocked = false;
    /// <summary>
    /// Zero by default; PowerUp02 gives all tokens it hits one shared random id, which
    /// QuebraAnexadoLaterais passes on to the neighbouring tabs.
    /// </summary>
    public int BlockedID = 0;
    /// <summary>
    /// Frame counter of recent movement: a tab assignment sets it to 5, OnSpawned to 2 and each
    /// sliding frame to 1, and Update lowers it by one per frame. PodeFocar needs it at zero, so a
    /// token becomes selectable a few frames after it stops.
    /// </summary>
    public int EmMovimento = 0;

    /// <summary>
    /// While above zero the token cannot combine or fall and is skipped by RandomTokenPreso;
    /// FixedUpdate counts it down by the fixed step.
    /// </summary>
    private float BlockedMatchTickCount = 0;
    /// <summary>
    /// Seconds spent without a tab; FixedUpdate calls Extermina once it passes 3. Only OnSpawned
    /// resets it, so detached time adds up over a token's life.
    /// </summary>
    private float DesanexadoTickCount = 0f;
    /// <summary>
    /// The token and its tab point at each other; assign through AnexadoEm so both sides stay in
    /// step.
    /// </summary>
    [SerializeField] private BoardTab _anexadoEm;
    public BoardTab AnexadoEm
    {
        get
        {
            return _anexadoEm;
        }
        set
        {
            // _lastAnexadoEm is written on every assignment, including to null or to the same tab,
            // so after AnexadoEm = null it holds the tab just left.
            _lastAnexadoEm = _anexadoEm;
            // The old tab is cleared only when the token really changes tab; assigning the same
            // tab again keeps its link.
            if (_anexadoEm != null && _anexadoEm != value)
            {
                _anexadoEm.Token = null;
            }
            _anexadoEm = value;
            if (_anexadoEm != null)
            {
                _anexadoEm.Token = this;
                _anexadoEm.OldColor = Color.black;
                // A new tab counts as movement: EmMovimento 5 keeps the token unfocusable for
                // about five frames, and the board's LastMovementTickCount restarts.
                EmMovimento = 5;
                Board.board.LastMovementTickCount = 0f;
            }
        }
    }
    [SerializeField] private BoardTab _lastAnexadoEm;

    /// <summary>
    /// CombinandoCom lists the other tokens this one currently lines up with, filled by
    /// CheckCombinandoCom from the row and column runs; it does not include this token.
    /// </summary>
    [Header("RuntimeConfig")]
    [SerializeField] private List<Token> CombinandoCom;
    private List<Token> CombinandoComColuna;
    private List<Token> CombinandoComLinha;
    /// <summary>
    /// Partner during a shuffle; both tokens point at each other, and FixedUpdate drops the link
    /// when the partner is inactive or no longer points back. While it is set, Update does not
    /// slide the token.
    /// </summary>
    public Token FazendoShuffleCom;
    /// <summary>
    /// Partner during a player swap, set on both sides by TrocaPosicoes and cleared on both by
    /// AcabouSwap.
    /// </summary>
    public Token FazendoSwapCom;
    /// <summary>
    /// Frames left before a landing bounce is considered: set to 4 when a falling token reaches its
    /// tab and to 0 by Derruba, and Update counts it down.
    /// </summary>
    private int NeedCheckPrecisaQuicar = 0;


    /// <summary>
    /// Number parsed from a plain token's sprite name, or -1 for other types; matching compares
    /// this value, not sprites.
    /// </summary>
    public int TokenID;
    public int CombinandoComTotal { get { return CombinandoCom.Count; } }
    private TokenSelecionadoEffect _TokenSelecionadoEffect;
    /// <summary>
    /// Fade factor in the 0..1 range, multiplied by the tab sprite's alpha into the token, obstacle
    /// and item colors each Update.
    /// </summary>
    public float Alpha = 1f;
    /// <summary>
    /// Scales the fade-out speed while Morrendo; Mata stores its argument here.
    /// </summary>
    public float FadeOutMultiplier = 1f;
    [SerializeField] private TabObstacle _presoPattern;
    /// <summary>
    /// BigRock turns on the rock and fills the surrounding tabs with the Bigrock_01..08 pieces, so
    /// it needs AnexadoEm to be set. Any other value hides the rock and shows Obstacle unless the
    /// value is None, with the chain and ice sprites picked by name. Keys and level items then redo
    /// their sorting order, which depends on this value.
    /// </summary>
    public TabObstacle PresoPattern
    {
        get
        {
            return _presoPattern;
        }
        set
        {
            _presoPattern = value;
            if (_presoPattern == TabObstacle.BigRock)
            {
                Rock.gameObject.SetActive(true);
                // Each neighbour is skipped when it is missing, so a rock at a board edge gets
                // fewer than eight pieces.
                if (AnexadoEm.TopLeft) AnexadoEm.TopLeft.SpawnToken(false, TipoToken.Bigrock_01);
                if (AnexadoEm.Top) AnexadoEm.Top.SpawnToken(false, TipoToken.Bigrock_02);
                if (AnexadoEm.TopRight) AnexadoEm.TopRight.SpawnToken(false, TipoToken.Bigrock_03);

                if (AnexadoEm.Left) AnexadoEm.Left.SpawnToken(false, TipoToken.Bigrock_04);
                if (AnexadoEm.Right) AnexadoEm.Right.SpawnToken(false, TipoToken.Bigrock_05);

                if (AnexadoEm.DownLeft) AnexadoEm.DownLeft.SpawnToken(false, TipoToken.Bigrock_06);
                if (AnexadoEm.Down) AnexadoEm.Down.SpawnToken(false, TipoToken.Bigrock_07);
                if (AnexadoEm.DownRight) AnexadoEm.DownRight.SpawnToken(false, TipoToken.Bigrock_08);
            }
            else
            {
                Rock.gameObject.SetActive(false);
                // For patterns other than Chain and Ice, the Obstacle keeps whatever sprite it
                // already had.
                Obstacle.gameObject.SetActive(_presoPattern != TabObstacle.None);
                if (_presoPattern == TabObstacle.Chain)
                {
                    Obstacle.sprite = Board.board.getTokenSprite("chain");
                }
                if (_presoPattern == TabObstacle.Ice)
                {
                    Obstacle.sprite = Board.board.getTokenSprite("ice_01");
                }
            }
            if (Info.TipoToken >= TipoToken.Key1 && Info.TipoToken <= TipoToken.Key4)
            {
                ConfigureKeySortingOrder();
            }
            if (Info.TipoToken == TipoToken.LevelItem)
            {
                ConfigureLevelItemSortingOrder();
            }
        }
    }
    public string tokenname;
    private bool JaQuebrouCoisasEmbaixo = false;
    /// <summary>
    /// Grows by frame time while EmMovimento is above zero and shrinks back afterwards; a landing
    /// bounce plays only if it is above 0.05 seconds, so very short moves do not bounce.
    /// </summary>
    private float MovimentoTime = 0f;
    /// <summary>
    /// Extra z rotation in degrees, set by TweenRotation and added to the board's rotation in
    /// FixedUpdate.
    /// </summary>
    private float Rotation = 0f;
    /// <summary>
    /// Read by OnDespawned: PowerUp01, PowerUp02, PowerUp03A, PowerUp03B and Imp spawn that type on
    /// the last tab, any other non-empty string spawns a plain token with that sprite name, and an
    /// empty string spawns nothing.
    /// </summary>
    public string SpawnAoMorrer;
    /// <summary>
    /// Seconds since the token last moved. Update adds frame time and resets it while sliding, and
    /// TrocaPosicoes sets it to -1. FazCombinacao takes the lowest value as the freshest token,
    /// which is where a made power-up appears.
    /// </summary>
    public float TempoParado = 0f;
    /// <summary>
    /// Cleared at the start of each Update and set by QuebraAnexadoLaterais, so BeforeDespawn does
    /// not break the neighbours a second time in the same frame.
    /// </summary>
    public bool JaChecouLaterais = false;
    private Transform _transform;
    /// <summary>
    /// Clearing Blocked is left to other code: KillToken, Mata on a trapped token, OnSpawned and
    /// the PowerUp02 finish set it back to false.
    /// </summary>
    public void SetBlocked(string Reason)
    {
        Blocked = true;
        BlockedReason = Reason;
    }
    /// <summary>
    /// Lists and cached components are made once per instance; pooled reuse keeps them, and
    /// OnDespawned only clears the lists.
    /// </summary>
    private void Awake()
    {
        cashedTransform = transform;
        _TokenSelecionadoEffect = gameObject.GetComponent<TokenSelecionadoEffect>();
        CombinandoCom = new List<Token>();
        CombinandoComLinha = new List<Token>();
        CombinandoComColuna = new List<Token>();
        _transform = transform;
    }
    private void Start()
    {
    }
    /// <summary>
    /// Cleared at the start of every FixedUpdate and set by FazCombinacao on matched tokens; while
    /// it is set, sliding in Update leaves TempoParado alone.
    /// </summary>
    bool Combinando = false;
    /// <summary>
    /// True during the landing bounce tween, which stops Update's hover shrink from resetting the
    /// scale mid-bounce.
    /// </summary>
    bool Quicando = false;
    public DG.Tweening.Tweener QuicandoTickCount;
    public Transform cashedTransform;
    /// <summary>
    /// Fires a power-up once. PowerUp03A sends rockets up and down and PowerUp03B left and right;
    /// the others collect target tabs, block the killable tokens on them and start their effects.
    /// The source token ends with Morrendo set, so Update fades it out if nothing else removes it
    /// first.
    /// </summary>
    private void ExplodePowerUp()
    {
        // Morrendo is set before anything else, so later calls from Mata, OnTokenTouch or
        // AcabouSwap return here at once.
        if (Morrendo) { return; }
        Morrendo = true;
        if (Info.TipoToken == TipoToken.PowerUp03A)
        {
            PowerUp3.Spawn(RockectDirection.Up, AnexadoEm);
            PowerUp3.Spawn(RockectDirection.Down, AnexadoEm);
            Morrendo = true;
            MasterAudio.PlaySound("sfx_rocket");
        }
        else if (Info.TipoToken == TipoToken.PowerUp03B)
        {
            PowerUp3.Spawn(RockectDirection.Left, AnexadoEm);
            PowerUp3.Spawn(RockectDirection.Right, AnexadoEm);
            Morrendo = true;
            MasterAudio.PlaySound("sfx_rocket");
        }
        else
        {
            List<BoardTab> tabsEmVolta = new List<BoardTab>();
            switch (Info.TipoToken)
            {
                case TipoToken.PowerUp01:
                    // PowerUp01 takes the four diagonal neighbours. On Casual difficulty it adds
                    // the four tabs two steps away on the same diagonals, giving eight targets.
                    tabsEmVolta.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna - 1, AnexadoEm.Linha - 1));
                    tabsEmVolta.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna + 1, AnexadoEm.Linha - 1));
                    tabsEmVolta.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna - 1, AnexadoEm.Linha + 1));
                    tabsEmVolta.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna + 1, AnexadoEm.Linha + 1));

                    if (Main.main.Player.SaveData.Difficulty == Difficulty.Casual)
                    {
                        tabsEmVolta.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna - 2, AnexadoEm.Linha - 2));
                        tabsEmVolta.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna + 2, AnexadoEm.Linha - 2));
                        tabsEmVolta.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna - 2, AnexadoEm.Linha + 2));
                        tabsEmVolta.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna + 2, AnexadoEm.Linha + 2));
                    }
                    break;
                case TipoToken.PowerUp02:
                    // PowerUp02 takes three tabs in each straight direction, twelve in all. At
                    // Coluna 5, Linha 4 that is Coluna 6-8 and 2-4 on Linha 4, then Linha 5-7 and
                    // 1-3 on Coluna 5.
                    for (int colunaTab = AnexadoEm.Coluna + 1; colunaTab <= AnexadoEm.Coluna + 3; colunaTab++)
                    {
                        tabsEmVolta.Add(Board.board.BoardTabinColunaLinha(colunaTab, AnexadoEm.Linha));
                    }
                    for (int colunaTab = AnexadoEm.Coluna - 1; colunaTab >= AnexadoEm.Coluna - 3; colunaTab--)
                    {
                        tabsEmVolta.Add(Board.board.BoardTabinColunaLinha(colunaTab, AnexadoEm.Linha));
                    }
                    for (int linhaTab = AnexadoEm.Linha + 1; linhaTab <= AnexadoEm.Linha + 3; linhaTab++)
                    {
                        tabsEmVolta.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna, linhaTab));
                    }
                    for (int linhaTab = AnexadoEm.Linha - 1; linhaTab >= AnexadoEm.Linha - 3; linhaTab--)
                    {
                        tabsEmVolta.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna, linhaTab));
                    }
                    break;
            }

            float Direita = 0;
            float Esquerda = 0;
            float Baixo = 0;
            float Cima = 0;
            float DelayToUse = 0f;
            // Random.Range with ints excludes the top value, so the shared id lies in 1..1999 and
            // is never the default 0.
            int IDToUse = UnityEngine.Random.Range(1, 2000);
            for (int i = 0; i < tabsEmVolta.Count; i++)
            {
                BoardTab tabDentro = tabsEmVolta[i];
                // Entries are tested for null here. Hidden or locked tabs, empty tabs, tokens
                // already blocked and the types PodeSerMorto rejects are skipped.
                if (tabDentro && !tabDentro.IsInvisibleOrLocked() && tabDentro.Token != null && !tabDentro.Token.Blocked && tabDentro.Token.PodeSerMorto())
                {
                    // Only tokens without an obstacle are blocked by this step.
                    if (tabDentro.Token.PresoPattern == TabObstacle.None)
                    {
                        tabDentro.Token.SetBlocked("ExploderPowerUp");
                    }
                    if (Info.TipoToken == TipoToken.PowerUp01)
                    {
                        // For PowerUp01 each target gets a trail from this token, and plain
                        // targets without an obstacle shake at speed 5.
                        ExplodePowerUp01Trail.Spawn(this, tabDentro.Token);
                        if (tabDentro.Token.Info.TipoToken == TipoToken.Token && tabDentro.Token.PresoPattern == TabObstacle.None)
                        {
                            tabDentro.Token.Treme(5f);
                        }
                    }
                    else if (Info.TipoToken == TipoToken.PowerUp02)
                    {
                        // Each direction keeps its own delay counter. When all three tabs pass the
                        // filter, targets to the right get 0, 0.02 and 0.04 seconds, and those to
                        // the left, up and down get 0, 0.01 and 0.02, so the blast spreads
                        // outward.
                        if (AnexadoEm.Coluna < tabDentro.Coluna)
                        {
                            DelayToUse = Direita;
                            Direita += 0.02f;
                        }
                        else if (AnexadoEm.Coluna > tabDentro.Coluna)
                        {
                            DelayToUse = Esquerda;
                            Esquerda += 0.01f;
                        }
                        else if (AnexadoEm.Linha > tabDentro.Linha)
                        {
                            DelayToUse = Cima;
                            Cima += 0.01f;
                        }
                        else if (AnexadoEm.Linha < tabDentro.Linha)
                        {
                            DelayToUse = Baixo;
                            Baixo += 0.01f;
                        }
                        // The particle is spawned at this token and given the target token and its
                        // delay.
                        PoolManager.Pools["BoardItems"].Spawn("BombParticle", transform.position, Quaternion.identity).GetComponent<BombParticle>().Play(tabDentro.Token, DelayToUse);

                        // Targets are blocked again with this reason and tagged with the shared
                        // id, so their later neighbour breaks carry it.
                        tabDentro.Token.SetBlocked("ExplodePowerUp - PowerUp");
                        tabDentro.Token.BlockedID = IDToUse;
                        DelayToUse += 0.01f;
                    }
                }
            }
            // The bottle sprite switches to its used form and an overlay fades the empty form in
            // over 0.5 s. Alpha then tweens to 0 over 0.5 s while the transform shrinks to zero
            // over 1 s. Morrendo is already true, so the token is removed by Update's fade-out
            // path.
            if (Info.TipoToken == TipoToken.PowerUp01)
            {
                tokenSprite.sprite = Board.board.getTokenSprite("onboard_powerup_01_use");
                MasterAudio.PlaySound("sfx-openbottle");
                MasterAudio.PlaySound("sfx_powerup1", 1f, null, 0.2f);
                tokenSpriteUpLayer.gameObject.SetActive(true);
                tokenSpriteUpLayer.sprite = Board.board.getTokenSprite("onboard_powerup_01_empty");
                tokenSpriteUpLayer.color = new Color(1, 1, 1, 0);

                PoolManager.Pools["BoardItems"].Spawn("ExplodePowerUp1", transform.position, Quaternion.identity);
                tokenSpriteUpLayer.DOColor(Color.white, 0.5f).OnComplete(() =>
                {
                    tokenSprite.sprite = Board.board.getTokenSprite("onboard_powerup_01_empty");
                    tokenSpriteUpLayer.gameObject.SetActive(false);
                    DOTween.To(() => Alpha, x => Alpha = x, 0f, 0.5f);
                });
                transform.DOScale(new Vector3(0f, 0f, 1f), 1f).OnComplete(() =>
                {
                    if (!Morrendo)
                    {
                        Morrendo = true;
                        Mata(1, true);
                    }
                }).SetEase(Ease.InBounce);
                MasterAudio.PlaySound("sfx_powerup1");
            }
            else if (Info.TipoToken == TipoToken.PowerUp02)
            {
                // PowerUp02 shrinks over 1.4 s while its bomb particles run, then unblocks itself
                // and calls Mata; the camera shake starts at once.
                Morrendo = true;
                PoolManager.Pools["BoardItems"].Spawn("ExplodePowerUp2", transform.position, Quaternion.identity);
                transform.DOScale(new Vector3(0f, 0f, 1f), 1.4f).OnComplete(() =>
                {
                    Blocked = false;
                    Mata(1f, true);
                });
                MasterAudio.PlaySound("sfx_powerup2");
                Thinksquirrel.CShake.CameraShake.ShakeAll();
            }
            Morrendo = true;
        }
    }

    /// <summary>
    /// True for everything except level items and the Key1..Lock4 range, which leave the board by
    /// delivery or unlocking instead.
    /// </summary>
    public bool PodeSerMorto()
    {
        return Info.TipoToken != TipoToken.LevelItem && (Info.TipoToken < TipoToken.Key1 || Info.TipoToken > TipoToken.Lock4);
    }

    /// <summary>
    /// Runs whenever the object is disabled, by the pool or by FixedUpdate's editor branch; it
    /// hides the key child and drops the token from TokenList.
    /// </summary>
    public void OnDisable()
    {
        if (Key.gameObject.activeSelf)
        {
            Key.gameObject.SetActive(false);
        }
        Board.board.TokenList.Remove(this);
    }
    /// <summary>
    /// Waits _Delay seconds, then kills the token unless its tab had something to break
    /// (QuebraSeTiverAlgo(0)) or Mata refuses. The shrink lasts 0.5 * Speed seconds, so Speed 2
    /// gives one second. Blocked is cleared either way.
    /// </summary>
    public System.Collections.IEnumerator KillToken(float _Delay, float Speed = 1)
    {
        yield return new WaitForSeconds(_Delay);
        if (!AnexadoEm.QuebraSeTiverAlgo(0) && Mata(1f, true))
        {
            transform.DOScale(new Vector3(0f, 0f, 1f), 0.5f * Speed);
        }
        Blocked = false;
    }
    /// <summary>
    /// Runs on each spawn from the pool and puts the runtime fields back to a fresh state before
    /// Init configures the type. The token starts appearing with EmMovimento 2 and is added to
    /// TokenList.
    /// </summary>
    public void OnSpawned()
    {
        ItemSprite.enabled = true;
        ItemSprite.transform.localScale = Vector3.one;

        tokenSprite.enabled = true;
        tokenSprite.transform.localScale = Vector3.one;

        Quicando = false;
        DesanexadoTickCount = 0f;

        Obstacle.transform.localScale = Vector3.one;

        TokenFixo = false;
        LockGlow.gameObject.SetActive(false);
        Rock.sprite = Board.board.getTokenSprite("bigrock_09");
        Key.gameObject.SetActive(false);
        JaChecouLaterais = false;

        Rock.gameObject.SetActive(false);
        // Going through the PresoPattern setter with None hides Rock and Obstacle and resets key
        // and item sorting without reading AnexadoEm.
        PresoPattern = TabObstacle.None;
        tokenSprite.color = Color.white;
        BlockedID = 0;
        ItemSprite.transform.localEulerAngles = Vector3.zero;
        ItemSprite.transform.transform.localScale = Vector3.one;
        ItemSprite.gameObject.SetActive(false);
        Info.PodeCair = true;
        transform.eulerAngles = Vector3.zero;
        FadeOutMultiplier = 1;
        transform.localScale = Vector3.one;
        tokenSprite.transform.localScale = Vector3.one;
        // Restarts the board's ParadoTickCount, as swaps and slides also do.
        Board.board.ParadoTickCount = 0;
        EmMovimento = 2;
        TempoParado = 0;
        tokenSprite.sortingOrder = 5;
        Aparecendo = true;
        AnimandoTween = false;
        Morrendo = false;
        Blocked = false;
        tokenSprite.transform.localScale = Vector3.one;
        JaQuebrouCoisasEmbaixo = false;
        SpawnAoMorrer = "";
        Rotation = 0f;
        PresoPattern = TabObstacle.None;
        tokenSprite.enabled = true;
        Board.board.TokenList.Add(this);
    }

    /// <summary>
    /// The replacement spawned here uses the last tab, since Despawn has already set AnexadoEm to
    /// null before the pool despawns the token.
    /// </summary>
    public void OnDespawned()
    {
        // If no previous tab was recorded, the current one is used; a non-empty SpawnAoMorrer
        // needs one of the two to exist.
        BoardTab TabToUse = _lastAnexadoEm;
        if (!TabToUse)
        {
            TabToUse = AnexadoEm;
        }
        if (SpawnAoMorrer == "PowerUp01")
        {
            Board.board.Tabs[TabToUse.Coluna, TabToUse.Linha].SpawnToken(true, TipoToken.PowerUp01);
        }
        else if (SpawnAoMorrer == "PowerUp03A")
        {
            Board.board.Tabs[TabToUse.Coluna, TabToUse.Linha].SpawnToken(true, TipoToken.PowerUp03A);
        }
        else if (SpawnAoMorrer == "PowerUp03B")
        {
            Board.board.Tabs[TabToUse.Coluna, TabToUse.Linha].SpawnToken(true, TipoToken.PowerUp03B);
        }
        else if (SpawnAoMorrer == "PowerUp02")
        {
            Board.board.Tabs[TabToUse.Coluna, TabToUse.Linha].SpawnToken(true, TipoToken.PowerUp02);
        }
        else if (SpawnAoMorrer == "Imp")
        {
            Board.board.Tabs[TabToUse.Coluna, TabToUse.Linha].SpawnToken(true, TipoToken.Imp);
        }
        else if (SpawnAoMorrer != "")
        {
            // Any other non-empty name spawns a plain token on the tab and retypes it to that
            // sprite, starting at zero scale.
            Token newToken = Board.board.Tabs[TabToUse.Coluna, TabToUse.Linha].SpawnToken(true, TipoToken.Token);
            tokenSprite.sprite = Board.board.getTokenSprite(SpawnAoMorrer);
            newToken.TrocaTipo(SpawnAoMorrer);
            newToken.transform.localScale = new Vector3(0f, 0f, 1f);
            transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.InOutBounce);
        }

        // The link is cleared through the setter only if the tab still points back; otherwise just
        // this side is dropped, so the tab keeps the token now on it.
        if (AnexadoEm)
        {
            if (AnexadoEm.Token == this)
            {
                AnexadoEm = null;
            }
            else
            {
                _anexadoEm = null;
            }
        }
        CombinandoCom.Clear();
        CombinandoComColuna.Clear();
        CombinandoComLinha.Clear();
        Board.board.TokenList.Remove(this);
        Board.board.ImpList.Remove(this);
        Board.board.LevelItemsList.Remove(this);
        // Each plain token removed adds one to the board's Tokens statistic and one to every
        // unlocked power-up's Tokens count.
        if (Info.TipoToken == TipoToken.Token)
        {
            Board.board.Statistics.Tokens++;
            foreach (PowerUpSave PowersUp in Main.main.Player.SaveData.PowerUp)
            {
                if (PowersUp.Unlocked)
                {
                    PowersUp.Tokens++;
                }
            }
        }
        // Outside the editor, a level item reports its sprite name to LevelObjectives when it is
        // removed.
        if (!Board.board.EditorMode && Info.TipoToken == TipoToken.LevelItem)
        {
            LevelObjectives.instance.CrystalFound(ItemSprite.sprite.name);
        }
        // Mirrors the increment in Init, so plain tokens and level items count as free while they
        // exist.
        if (Info.TipoToken == TipoToken.Token || Info.TipoToken == TipoToken.LevelItem)
        {
            Board.board.TotalTokensLivres--;
        }
        // Rock and Gate objectives count only while the board is playing.
        if (Board.board.isPlaying())
        {
            if (Info.TipoToken == TipoToken.Rock)
            {
                Board.board.Objectives.Rock.QtdeCompleted++;
            }
            if (Info.TipoToken == TipoToken.Gate)
            {
                Board.board.Objectives.Gate.QtdeCompleted++;
            }
        }
        // Frees the board's key or lock slot, so editor labels and key delivery see it as missing.
        switch (Info.TipoToken)
        {
            case TipoToken.Key1:
                Board.board.Key1 = null;
                break;
            case TipoToken.Key2:
                Board.board.Key2 = null;
                break;
            case TipoToken.Key3:
                Board.board.Key3 = null;
                break;
            case TipoToken.Key4:
                Board.board.Key4 = null;
                break;
            case TipoToken.Lock1:
                Board.board.Lock1 = null;
                break;
            case TipoToken.Lock2:
                Board.board.Lock2 = null;
                break;
            case TipoToken.Lock3:
                Board.board.Lock3 = null;
                break;
            case TipoToken.Lock4:
                Board.board.Lock4 = null;
                break;
        }
    }

    /// <summary>
    /// The key child swings between -8 and 8 degrees every 3 s and pulses to 0.85 scale every 4 s,
    /// both looping as endless yoyos; the main sprite is hidden so only the key shows.
    /// </summary>
    private void ShowAndAnimateKey()
    {
        Key.gameObject.SetActive(true);
        Key.transform.localEulerAngles = new Vector3(0, 0, -8f);
        Key.transform.DOLocalRotate(new Vector3(0, 0, 8f), 3f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        Key.transform.DOScale(new Vector3(0.85f, 0.85f, 0.85f), 4f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        tokenSprite.enabled = false;
        ConfigureKeySortingOrder();
    }
    /// <summary>
    /// Level items draw at 52 when free and at 50 when an obstacle covers them.
    /// </summary>
    public void ConfigureLevelItemSortingOrder()
    {
        ItemSprite.sortingOrder = PresoPattern == TabObstacle.None ? 52 : 50;
    }
    /// <summary>
    /// The key and its first child sprite follow the same 52/50 rule.
    /// </summary>
    private void ConfigureKeySortingOrder()
    {
        if (PresoPattern == TabObstacle.None)
        {
            Key.sortingOrder = 52;
            Key.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 52;
        }
        else
        {
            Key.sortingOrder = 50;
            Key.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 50;
        }
    }

    /// <summary>
    /// Picks uniformly among plain tokens that PodeCair allows; returns null when none qualify.
    /// </summary>
    public static Token RandomToken()
    {
        List<Token> Tokens = new List<Token>();
        foreach (Token NewToken in Board.board.TokenList)
        {
            if (NewToken && NewToken.PodeCair() && NewToken.Info.TipoToken == TipoToken.Token)
            {
                Tokens.Add(NewToken);
            }
        }

        if (Tokens.Count > 0)
        {
            return Tokens[UnityEngine.Random.Range(0, Tokens.Count)];
        }
        return null;
    }
    /// <summary>
    /// Picks uniformly from idle non-plain tokens: not appearing, tweening, dying, blocked, on
    /// match cooldown or under a DOTween on the transform. The second list is used only when the
    /// first is empty, and null comes back when both are.
    /// </summary>
    public static Token RandomTokenPreso()
    {
        List<Token> Tokens = new List<Token>();
        List<Token> Tokens2 = new List<Token>();
        foreach (Token NewToken in Board.board.TokenList)
        {
            if (NewToken && NewToken.Info.TipoToken != TipoToken.Token)
            {
                if (!NewToken.Aparecendo
                    && !NewToken.AnimandoTween
                    && !NewToken.Morrendo
                    && !NewToken.Blocked
                    && NewToken.BlockedMatchTickCount <= 0
                    && !DOTween.IsTweening(NewToken.transform))
                {
                    Tokens.Add(NewToken);
                }
                else
                {
                    if (NewToken && NewToken.Info.TipoToken == TipoToken.Token)
                    {
                        if (NewToken.PresoPattern != TabObstacle.None || NewToken.AnexadoEm.GoldTile > 0)
                        {
                            Tokens2.Add(NewToken);
                        }
                    }
                }
            }
        }
        if (Tokens.Count > 0)
        {
            return Tokens[UnityEngine.Random.Range(0, Tokens.Count)];
        }
        if (Tokens2.Count > 0)
        {
            return Tokens2[UnityEngine.Random.Range(0, Tokens2.Count)];
        }
        return null;
    }
    /// <summary>
    /// Handles a tap. After the click sound, taps are ignored when the board is not playing, the UI
    /// is blocked, no moves or time remain, or the pointer is over UI. A second tap on a selected
    /// power-up fires it; otherwise a focusable token swaps with an adjacent selected one or
    /// toggles the selection.
    /// </summary>
    public void OnTokenTouch(ref Token _LastTokenTouched)
    {
        MasterAudio.PlaySound("sfx-click");
        if (Board.board.Status != BoardStatus.bsPlaying || Main.main.BlockedUITickCount > 0)
        {
            return;
        }
        if (!Board.board.HasMovementsAvailable())
        {
            return;
        }
        if (!Board.board.HasTimeLeft())
        {
            return;
        }
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }
        // The power-up fires only when it is already the selected token, so the first tap selects
        // it and the second fires it.
        if (Info.TipoToken >= TipoToken.PowerUp01 && Info.TipoToken <= TipoToken.PowerUp03B && _LastTokenTouched == this)
        {
            ExplodePowerUp();
            _LastTokenTouched = null;
        }
        if (PodeFocar())
        {
            if (EstaDoLadinho(_LastTokenTouched))
            {
                TrocaPosicoes(_LastTokenTouched);
                _LastTokenTouched = null;
                return;
            }
            // Example: tapping A selects A, tapping A again clears the selection, and tapping a
            // non-adjacent B moves the selection to B.
            _LastTokenTouched = _LastTokenTouched != this ? this : null;
            return;
        }
    }

    /// <summary>
    /// Drag path: entering a focusable token while another is selected swaps them if the two are
    /// orthogonal neighbours; otherwise the selection is left as it is.
    /// </summary>
    public void OnTokenTouchEnter(ref Token _LastTokenTouched)
    {
        if (PodeFocar() && _LastTokenTouched != null)
        {
            if (EstaDoLadinho(_LastTokenTouched))
            {
                TrocaPosicoes(_LastTokenTouched);
                _LastTokenTouched = null;
                return;
            }
        }
    }

    /// <summary>
    /// Swaps the two tokens' tabs at once and tweens both transforms to each other's positions over
    /// 0.2 s; the match check runs in AcabouSwap when this token's tween ends.
    /// </summary>
    private void TrocaPosicoes(Token trocaCom, bool Voltando = false)
    {
        if (!Board.board.HasMovementsAvailable())
        {
            return;
        }
        if (!Board.board.HasTimeLeft())
        {
            return;
        }
        // A TempoParado of -1 marks both as the freshest tokens, which FazCombinacao uses to place
        // a made power-up.
        trocaCom.TempoParado = -1;
        TempoParado = -1;
        Board.board.ParadoTickCount = 0;
        FazendoSwapCom = trocaCom;
        trocaCom.FazendoSwapCom = this;
        BoardTab tab1 = trocaCom.AnexadoEm;
        BoardTab tab2 = AnexadoEm;

        // Both tokens are detached first. Assigning directly would let the second setter clear the
        // tab the first token had just taken, leaving it empty.
        trocaCom.AnexadoEm = null;
        AnexadoEm = null;

        AnexadoEm = tab1;
        trocaCom.AnexadoEm = tab2;
        // Only the forward swap calls AcabouSwap on completion; the swap back passes Voltando, so
        // it ends without a second check. The partner's tween only toggles its AnimandoTween.
        if (!Voltando)
        {
            transform.DOMove(trocaCom.transform.position, 0.2f).SetEase(Ease.OutSine).OnStart(() =>
            {
                AnimandoTween = true;
            }).OnComplete(() =>
            {
                AnimandoTween = false;
                AcabouSwap();
            });
        }
        else
        {
            transform.DOMove(trocaCom.transform.position, 0.2f).SetEase(Ease.OutSine).OnStart(() =>
            {
                AnimandoTween = true;
            }).OnComplete(() =>
            {
                AnimandoTween = false;
            });
        }

        trocaCom.transform.DOMove(transform.position, 0.2f).SetEase(Ease.OutSine).OnStart(() =>
        {
            trocaCom.AnimandoTween = true;
        }).OnComplete(() =>
        {
            trocaCom.AnimandoTween = false;
        });
        MasterAudio.PlaySound("sfx-token-swap");
        MasterAudio.PlaySound("sfx-token-move");

    }
    /// <summary>
    /// Runs when the forward swap tween ends, and both tokens recompute their runs. With no run on
    /// either side, a power-up among them fires, or else the swap is undone. Otherwise any power-up
    /// involved fires, each side with a run resolves it, and the board records a valid move.
    /// </summary>
    private void AcabouSwap()
    {
        Board.board.ParadoTickCount = 0;
        Board.board.CheckNoMoreMoves = 0;
        AnimandoTween = false;
        FazendoSwapCom.AnimandoTween = false;
        TempoParado = 0;
        FazendoSwapCom.TempoParado = 0;
        CheckCombinandoCom();
        FazendoSwapCom.CheckCombinandoCom();
        // DOKill(true) completes the remaining tweens at once, which puts both tokens exactly on
        // their tab positions before any further move.
        transform.DOKill(true);
        FazendoSwapCom.transform.DOKill(true);
        if (CombinandoComTotal == 0 && FazendoSwapCom.CombinandoComTotal == 0)
        {
            if (Info.TipoToken >= TipoToken.PowerUp01 && Info.TipoToken <= TipoToken.PowerUp03B)
            {
                ExplodePowerUp();
                if (FazendoSwapCom.Info.TipoToken >= TipoToken.PowerUp01 && FazendoSwapCom.Info.TipoToken <= TipoToken.PowerUp03B)
                {
                    FazendoSwapCom.ExplodePowerUp();
                }
            }
            else if (FazendoSwapCom.Info.TipoToken >= TipoToken.PowerUp01 && FazendoSwapCom.Info.TipoToken <= TipoToken.PowerUp03B)
            {
                FazendoSwapCom.ExplodePowerUp();
            }
            else
            {
                // A swap that makes no match and holds no power-up is reversed without counting as
                // a move.
                TrocaPosicoes(FazendoSwapCom, true);
                MasterAudio.PlaySound("sfx-wrong-move");
            }
            FazendoSwapCom.FazendoSwapCom = null;
            FazendoSwapCom = null;
        }
        else
        {
            if (Info.TipoToken >= TipoToken.PowerUp01 && Info.TipoToken <= TipoToken.PowerUp03B)
            {
                ExplodePowerUp();
            }
            if (FazendoSwapCom.Info.TipoToken >= TipoToken.PowerUp01 && FazendoSwapCom.Info.TipoToken <= TipoToken.PowerUp03B)
            {
                FazendoSwapCom.ExplodePowerUp();
            }

            // Each partner refreshes its own runs first, so FazCombinacao can reach tokens two
            // steps away and join an L or T shape into one match.
            if (CombinandoComTotal > 1)
            {
                foreach (Token tok in CombinandoCom)
                {
                    tok.CheckCombinandoCom();
                }
                FazCombinacao();
            }
            if (FazendoSwapCom.CombinandoComTotal > 1)
            {
                foreach (Token tok in FazendoSwapCom.CombinandoCom)
                {
                    tok.CheckCombinandoCom();
                }
                FazendoSwapCom.FazCombinacao();
            }
            FazendoSwapCom.CombinandoCom.Clear();
            CombinandoCom.Clear();
            FazendoSwapCom.FazendoSwapCom = null;
            FazendoSwapCom = null;
            // Only this branch reports a valid move; firing a power-up by a swap without a match
            // does not reach it.
            Board.board.FezMovimentoValido();
        }
    }

    /// <summary>
    /// True only when the selected token sits one tab up, down, left or right of this one.
    /// Diagonals, the same tab, and null or unattached selections give false. This token must be
    /// attached, which PodeFocar already ensures for the callers here.
    /// </summary>
    private bool EstaDoLadinho(Token tokenSelecionado)
    {

        if (tokenSelecionado == null ||
        tokenSelecionado.AnexadoEm == null)
        {
            return false;
        }

        if (tokenSelecionado.AnexadoEm.Coluna == AnexadoEm.Coluna && tokenSelecionado.AnexadoEm.Linha == AnexadoEm.Linha - 1)
        {
            return true;
        }

        if (tokenSelecionado.AnexadoEm.Coluna == AnexadoEm.Coluna - 1 && tokenSelecionado.AnexadoEm.Linha == AnexadoEm.Linha)
        {
            return true;
        }
        if (tokenSelecionado.AnexadoEm.Coluna == AnexadoEm.Coluna && tokenSelecionado.AnexadoEm.Linha == AnexadoEm.Linha + 1)
        {
            return true;
        }
        if (tokenSelecionado.AnexadoEm.Coluna == AnexadoEm.Coluna + 1 && tokenSelecionado.AnexadoEm.Linha == AnexadoEm.Linha)
        {
            return true;
        }

        return false;

    }
    /// <summary>
    /// Uses the short PodeFocar check, so tokens under chain or ice can still join a match though
    /// they cannot be selected; only plain tokens off match cooldown combine.
    /// </summary>
    public bool PodeCombinar()
    {
        return PodeFocar(false) && BlockedMatchTickCount <= 0 && Info.TipoToken == TipoToken.Token;
    }
    /// <summary>
    /// The basic check needs a still, living, attached and unblocked token that is neither
    /// appearing nor tweening; the full check also needs no obstacle and Info.PodeCair.
    /// </summary>
    public bool PodeFocar(bool _ChecagemCompleta = true)
    {
        bool Toret = EmMovimento == 0 &&
                 !Morrendo &&
                AnexadoEm != null &&
                 !Blocked &&
                 !Aparecendo &&
                 !AnimandoTween;
        if (_ChecagemCompleta)
        {
            Toret = Toret &&
                    PresoPattern == TabObstacle.None &&
                    Info.PodeCair;
        }
        return Toret;
    }

    public bool NoFocoDoPoder()
    {
        return false;

    }
    /// <summary>
    /// Per fixed step: detached timeout, shuffle-link cleanup, editor labels, match cooldown,
    /// power-up highlights, selection effect, counter-rotation against the board, then key and
    /// level item delivery.
    /// </summary>
    public void FixedUpdate()
    {
        Combinando = false;
        if (AnexadoEm == null)
        {
            DesanexadoTickCount += Time.deltaTime;
            // At a 0.02 s fixed step, this takes about 150 steps without a tab.
            if (DesanexadoTickCount > 3f)
            {
                Extermina();
            }
        }
        if (FazendoShuffleCom != null)
        {
            if (!FazendoShuffleCom.gameObject.activeSelf || FazendoShuffleCom.FazendoShuffleCom != this)
            {
                FazendoShuffleCom = null;
            }
        }
        if (Board.board.EditorMode)
        {
            LabelDebug.gameObject.SetActive(TokenFixo);
            GetComponent<Collider>().enabled = false;
            // In the editor, a token whose tab holds another token is a leftover: it is despawned
            // if pooled and disabled either way.
            if (AnexadoEm != null && AnexadoEm.Token != this)
            {

                if (PoolManager.Pools["BoardItems"].IsSpawned(transform))
                {
                    PoolManager.Pools["BoardItems"].Despawn(transform);
                }
                gameObject.SetActive(false);
                return;
            }
            EditorLabel.gameObject.SetActive(false);

            switch (Info.TipoToken)
            {
                case TipoToken.Key1:
                    EditorLabel.gameObject.SetActive(true);
                    EditorLabel.text = "1";
                    // Red marks a key whose lock, or a lock whose key, is missing from the board;
                    // yellow means the pair exists.
                    EditorLabel.color = Board.board.Lock1 == null ? Color.red : Color.yellow;
                    break;
                case TipoToken.Key2:
                    EditorLabel.gameObject.SetActive(true);
                    EditorLabel.text = "2";
                    EditorLabel.color = Board.board.Lock2 == null ? Color.red : Color.yellow;
                    break;
                case TipoToken.Key3:
                    EditorLabel.gameObject.SetActive(true);
                    EditorLabel.text = "3";
                    EditorLabel.color = Board.board.Lock3 == null ? Color.red : Color.yellow;
                    break;
                case TipoToken.Key4:
                    EditorLabel.gameObject.SetActive(true);
                    EditorLabel.text = "4";
                    EditorLabel.color = Board.board.Lock4 == null ? Color.red : Color.yellow;
                    break;
                case TipoToken.Lock1:
                    EditorLabel.gameObject.SetActive(true);
                    EditorLabel.text = "1";
                    EditorLabel.color = Board.board.Key1 == null ? Color.red : Color.yellow;
                    break;
                case TipoToken.Lock2:
                    EditorLabel.gameObject.SetActive(true);
                    EditorLabel.text = "2";
                    EditorLabel.color = Board.board.Key2 == null ? Color.red : Color.yellow;
                    break;
                case TipoToken.Lock3:
                    EditorLabel.gameObject.SetActive(true);
                    EditorLabel.text = "3";
                    EditorLabel.color = Board.board.Key3 == null ? Color.red : Color.yellow;
                    break;
                case TipoToken.Lock4:
                    EditorLabel.gameObject.SetActive(true);
                    EditorLabel.text = "4";
                    EditorLabel.color = Board.board.Key4 == null ? Color.red : Color.yellow;
                    break;
            }
        }

        if (BlockedMatchTickCount > 0) BlockedMatchTickCount -= Time.fixedDeltaTime;
        // A plain token that lost PodeCair gets it back after one second without moving.
        if (Info.TipoToken == TipoToken.Token && !Info.PodeCair && TempoParado >= 1f)
        {
            Info.PodeCair = true;
        }
        if (LevelPowerUpBar.instance)
        {
            if (LevelPowerUpBar.instance.ActivePowerUp == null)
            {
                FocoPoder.gameObject.SetActive(false);
                FocoPoderTop.gameObject.SetActive(false);
                NotValid.gameObject.SetActive(false);
            }
            else
            {
                // Hammer and Lightning highlight affected tokens with FocoPoder and the other
                // power-ups with FocoPoderTop; NotValid marks the hovered token when it is not
                // affected.
                FocoPoder.gameObject.SetActive((LevelPowerUpBar.instance.ActivePowerUp.PowerUp == LevelPowerUps.Hammer || LevelPowerUpBar.instance.ActivePowerUp.PowerUp == LevelPowerUps.Lightning) && LevelPowerUpBar.instance.TokensAfetados.Contains(this));
                FocoPoderTop.gameObject.SetActive(LevelPowerUpBar.instance.ActivePowerUp.PowerUp != LevelPowerUps.Hammer && LevelPowerUpBar.instance.ActivePowerUp.PowerUp != LevelPowerUps.Lightning && LevelPowerUpBar.instance.TokensAfetados.Contains(this));
                NotValid.gameObject.SetActive(Board.board.TokenMouseOver == this && !LevelPowerUpBar.instance.TokensAfetados.Contains(this));
            }
        }
        _TokenSelecionadoEffect.Active = AnexadoEm != null && (Board.board.TokenTouch1 == this || Board.board.TokenTouch2 == this);
        // The local rotation is the negated board rotation with Rotation added on z. With the
        // board turned 30 degrees on z and Rotation 0, the token gets -30, cancelling the turn,
        // since Init parents it to the board.
        _transform.localEulerAngles = -new Vector3(Board.board.cachedTrasnform.localEulerAngles.x, Board.board.cachedTrasnform.localEulerAngles.y, Board.board.cachedTrasnform.localEulerAngles.z + Rotation);
        VerificaCoisasChegaramNoFinalDaTela();
    }
    /// <summary>
    /// A key or level item is delivered once nothing but hidden or locked tabs and lock tokens lies
    /// below it in its column, it is still, and it is not swapping. Desanexa runs first, so
    /// ChegouNoFinalDaTela returns false on later steps and delivery starts only once.
    /// </summary>
    private void VerificaCoisasChegaramNoFinalDaTela()
    {
        if (Info.TipoToken >= TipoToken.Key1 && Info.TipoToken <= TipoToken.Key4
        && ChegouNoFinalDaTela()
        && EmMovimento == 0
        && FazendoSwapCom == null)
        {
            Desanexa();
            DarkTonic.MasterAudio.MasterAudio.PlaySound("levelitem_found");
            Transform KeyFound = PoolManager.Pools["BoardItems"].Spawn("KeyFound", transform.position, Quaternion.identity);
            // Key4 is the fallback, so a key whose lock is missing leads to a null Destino; such a
            // key is only taken away.
            Token Destino = Info.TipoToken == TipoToken.Key1 ? Board.board.Lock1 : Info.TipoToken == TipoToken.Key2 ? Board.board.Lock2 : Info.TipoToken == TipoToken.Key3 ? Board.board.Lock3 : Board.board.Lock4;
            if (!Destino)
            {
                PoolManager.Pools["BoardItems"].Despawn(KeyFound);
                Despawn();
                return;
            }
            KeyFound.GetComponent<SpriteRenderer>().sprite = Board.board.getTokenSprite("key");
            KeyFound.GetComponent<SpriteRenderer>().color = Color.white;
            // Timeline on the separate KeyFound object: it grows to 1.2 over 1 s, then from 1 s
            // flies near the lock over 2 s while spinning -765 degrees. From 3.1 s it moves onto
            // the lock over 1 s, showing the lock mask. The key then fades, the mask fades after
            // 0.5 s, and the lock's tab unlocks.
            KeyFound.transform.DOScale(Vector3.one * 1.2f, 1f).SetEase(Ease.InOutBack);
            KeyFound.transform.DOMove(GameUtils.Translate(Destino.transform.position, 90, 0, -100), 2f).SetDelay(1f).SetEase(Ease.InOutSine);
            KeyFound.transform.DOScale(Vector3.one, 2f).SetEase(Ease.InOutBack).SetDelay(1f).SetEase(Ease.InBack);
            KeyFound.transform.DOLocalRotate(new Vector3(0f, 0f, -765f), 2f, RotateMode.FastBeyond360).SetDelay(1f).SetEase(Ease.InOutCirc);
            KeyFound.transform.DOMove(GameUtils.Translate(Destino.transform.position, 21, 3, -1), 1f).SetDelay(3.1f).SetEase(Ease.InOutSine).OnStart(() =>
            {
                Destino.LockMask.gameObject.SetActive(true);
            }).OnComplete(() =>
            {
                DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx_unlock");
                KeyFound.GetComponent<SpriteRenderer>().DOFade(0, 0.5f);
                Destino.LockMask.DOFade(0, 0.5f).SetDelay(0.5f).OnComplete(() =>
                {
                    Destino.AnexadoEm.UnlockLock();
                });
            });
            // The key token leaves the board at once; the animation keeps running on KeyFound,
            // whose callbacks hold Destino.
            Despawn();

        }

        if (Info.TipoToken == TipoToken.LevelItem &&
        ChegouNoFinalDaTela()
        && EmMovimento == 0
        && FazendoSwapCom == null)
        {
            Desanexa();
            // One flight starts for each LevelItem objective whose item name equals the sprite
            // name. When none matches, the token stays detached and FixedUpdate's three-second
            // timeout removes it.
            for (int i = 0; i < LevelObjectives.instance.Objectives.Count; i++)
            {
                LevelObjective objetive = LevelObjectives.instance.Objectives[i];
                if (objetive.ObjectiveType == ObjectiveType.LevelItem && objetive.ObjectiveItem.Item == ItemSprite.sprite.name)
                {
                    DarkTonic.MasterAudio.MasterAudio.PlaySound("levelitem_found");
                    Transform LevelItemFound = PoolManager.Pools["BoardItems"].Spawn("LevelItemFound", transform.position, Quaternion.identity);

                    ItemSprite.enabled = false;
                    ItemSprite.transform.localScale = new Vector3(0f, 0f, 1f);
                    LevelItemFound.GetComponent<SpriteRenderer>().sprite = ItemSprite.sprite;
                    // A closed chest flies as an opened chest.
                    if (ItemSprite.sprite.name == "chest_closed")
                    {
                        LevelItemFound.GetComponent<SpriteRenderer>().sprite = Board.board.getTokenSprite("chest_opened");
                        DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx_chest_open");
                    }
                    LevelPowerUp PowerUp = null;
                    // A power-up sprite picks the matching bar entry, which is unlocked and fully
                    // charged when the flight ends.
                    switch (ItemSprite.sprite.name)
                    {
                        case "powerup_hammer":
                            PowerUp = LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Hammer);
                            break;
                        case "powerup_lighning":
                            PowerUp = LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Lightning);
                            break;
                        case "powerup_wand":
                            PowerUp = LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Wand);
                            break;
                        case "powerup_whirlwind":
                            PowerUp = LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Whirlwind);
                            break;
                    }
                    // Delay, in 1..1.5, scales the flight. With 1.2 the item scatters for 1.08 s,
                    // flies to the objective for 1.2 s starting at 1.2 s, and shrinks for 0.6 s
                    // starting at 1.8 s, before the 5000 score and the despawn.
                    float Delay = UnityEngine.Random.Range(1f, 1.5f);
                    LevelItemFound.transform.localScale = Vector3.one;
                    LevelItemFound.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 1f * Delay).SetEase(Ease.OutBounce);
                    // The effect takes the objective's z before moving, so only x and y change in
                    // flight.
                    LevelItemFound.transform.position = new Vector3(LevelItemFound.transform.position.x, LevelItemFound.transform.position.y, objetive.transform.position.z);
                    // The scatter offset is relative: x in -300..299 and y in 0..149 from the
                    // current position.
                    LevelItemFound.transform.DOLocalMove(new Vector3(UnityEngine.Random.Range(-300, 300), UnityEngine.Random.Range(0, 150), 0), 0.9f * Delay).SetRelative().SetEase(Ease.InOutSine);
                    LevelItemFound.transform.DOMove(objetive.transform.position, 1f * Delay).SetEase(Ease.InOutSine).SetDelay(1f * Delay);
                    LevelItemFound.transform.DOScale(new Vector3(0f, 0f, 1f), 0.5f * Delay).SetDelay(1.5f * Delay).SetEase(Ease.InBack).OnComplete(() =>
                    {
                        ScoreEffect.Spawn(5000, GameUtils.Translate(objetive.transform.position, 0, -150, 0), 1, false);
                        PoolManager.Pools["BoardItems"].Despawn(LevelItemFound);
                        if (PowerUp != null)
                        {
                            PowerUp.PowerUpSave.Unlocked = true;
                            PowerUp.PowerUpSave.Tokens = PowerUp.TokensToUnlock;
                            PowerUp.gameObject.SetActive(true);
                        }
                        Despawn();
                    });
                }
            }
        }
    }
    /// <summary>
    /// True for level items and the four key types.
    /// </summary>
    internal bool PodePularLinhasEmBranco()
    {
        return Info.TipoToken == TipoToken.LevelItem || Info.TipoToken == TipoToken.Key1 || Info.TipoToken == TipoToken.Key2 || Info.TipoToken == TipoToken.Key3 || Info.TipoToken == TipoToken.Key4;
    }
    /// <summary>
    /// True when every visible tab below in the same column holds a lock token; a token on the last
    /// row has nothing below it and gets true. Example: hidden rows and then one holding Lock2 give
    /// true, while a single empty visible tab gives false.
    /// </summary>
    private bool ChegouNoFinalDaTela()
    {
        if (!(AnexadoEm))
        {
            return false;
        }
        bool Return = true;
        for (int i = AnexadoEm.Linha + 1; i <= Board.board.Info.TotalLinhas - 1; i++)
        {
            if (!Board.board.Tabs[AnexadoEm.Coluna, i].IsInvisibleOrLocked())
            {
                if (!(Board.board.Tabs[AnexadoEm.Coluna, i].Token) || Board.board.Tabs[AnexadoEm.Coluna, i].Token.Info.TipoToken < TipoToken.Lock1 || Board.board.Tabs[AnexadoEm.Coluna, i].Token.Info.TipoToken > TipoToken.Lock4)
                {
                    Return = false;
                }
            }
        }
        return Return;
    }
    /// <summary>
    /// Per frame: colors follow Alpha and the tab's alpha, hover scaling and timers run, and then,
    /// while playing, the landing bounce, fades and sliding toward the tab.
    /// </summary>
    private void Update()
    {
        JaChecouLaterais = false;
        if (AnexadoEm != null)
        {
            tokenSprite.color = new Color(tokenSprite.color.r, tokenSprite.color.g, tokenSprite.color.b, AnexadoEm.TabSprite.color.a * Alpha);
            Obstacle.color = tokenSprite.color;
            ItemSprite.color = tokenSprite.color;
            if (!Morrendo && !Blocked && !Aparecendo && !AnimandoTween && cashedTransform.parent)
            {
                if (Board.board.TokenMouseOver == this && PodeFocar() && !LevelPowerUpBar.instance.ActivePowerUp)
                {
                    // Hover grows the scale by half the frame time per frame up to 1.1, so going
                    // from 1 takes 0.2 s. Without hover it shrinks back at the same rate to 1
                    // unless a bounce is running.
                    cashedTransform.localScale += Vector3.one * (Time.deltaTime / 2.0f);
                    if (cashedTransform.localScale.x > 1.1f)
                    {
                        cashedTransform.localScale = Vector3.one * 1.1f;
                    }
                }
                else if (!Quicando)
                {
                    if (cashedTransform.localScale != Vector3.one)
                    {
                        cashedTransform.localScale -= Vector3.one * (Time.deltaTime / 2.0f);
                        if (cashedTransform.localScale.x < 1f)
                            cashedTransform.localScale = Vector3.one;
                    }
                }
            }
        }
        TempoParado += Time.deltaTime;
        if (EmMovimento > 0)
        {
            MovimentoTime += Time.deltaTime;
        }
        else if (MovimentoTime > 0)
        {
            MovimentoTime -= Time.deltaTime;
        }
        else
        {
            MovimentoTime = 0;
        }
        // Outside play nothing below runs, so tokens neither slide, fade nor count down
        // EmMovimento.
        if (!Board.board.isPlaying())
        {
            return;
        }

        if (NeedCheckPrecisaQuicar > 0)
        {
            NeedCheckPrecisaQuicar--;
            // Four frames after landing, a token that moved for more than 0.05 s stretches to 1.15
            // on y over 0.1 s and back.
            if (NeedCheckPrecisaQuicar == 0 && MovimentoTime > 0.05f)
            {
                transform.DOScale(new Vector3(1f, 1.15f, 1f), 0.1f).OnStart(() =>
                {
                    Quicando = true;
                }).OnComplete(() =>
                {
                    Quicando = false;
                }).SetLoops(2, LoopType.Yoyo).SetEase(Ease.Linear);
            }
        }
        // Assignments to AnexadoEm set EmMovimento to 5 and OnSpawned sets it to 2; this
        // decrement turns those values into a short settle delay in frames.
        if (EmMovimento > 0)
        {
            EmMovimento--;
        }
        // The fade-out speed is the board's FadeOutSpeed times FadeOutMultiplier; at zero Alpha
        // the token is removed through Extermina.
        if (Morrendo)
        {
            Alpha -= Time.deltaTime * Board.board.Configuration.FadeOutSpeed * FadeOutMultiplier;
            if (Alpha <= 0)
            {
                Extermina();
            }
        }
        // The fade-in ends at Alpha 1, which also asks the board to check falls.
        if (Aparecendo)
        {
            Alpha += (Time.deltaTime * Board.board.AparecendoSpeed);
            if (Alpha > 1f)
            {
                Alpha = 1f;
                Aparecendo = false;
                Board.board.VerificaQuedas();
            }
        }
        // Sliding runs only for an attached, unblocked token that is not shuffling, swapping or
        // tweening; the transform is moved directly rather than tweened.
        if (_anexadoEm != null && !Blocked && FazendoShuffleCom == null && !AnimandoTween && FazendoSwapCom == null)
        {
            if (_transform.position.y != AnexadoEm.CachedTransform.position.y || _transform.position.x != AnexadoEm.CachedTransform.position.x)
            {
                if (_transform.position.y != AnexadoEm.CachedTransform.position.y)
                {
                    // Downward moves go at QuedaSpeed units per second and snap onto the tab on
                    // overshoot, which counts as a landing; a falling token then schedules its
                    // bounce.
                    if (_transform.position.y > AnexadoEm.CachedTransform.position.y)
                    {
                        _transform.Translate(0f, -(Time.deltaTime * Board.board.Configuration.QuedaSpeed), 0);
                        Board.board.ParadoTickCount = 0;
                        if (_transform.position.y < AnexadoEm.CachedTransform.position.y)
                        {
                            _transform.position = new Vector3(_transform.position.x, AnexadoEm.CachedTransform.position.y, _transform.position.z);
                            if (Caindo)
                            {
                                NeedCheckPrecisaQuicar = 4;
                            }
                            Caindo = false;
                            MasterAudio.PlaySound("sfx-token-move");
                        }
                    }
                    else
                    {
                        // Upward moves go at a fixed 300 units per second and are clamped to at
                        // most 30 units above the tab; the next frame the downward branch brings
                        // the token back.
                        _transform.Translate(0f, (Time.deltaTime * 300), 0);
                        Board.board.ParadoTickCount = 0;
                        if (_transform.position.y > AnexadoEm.CachedTransform.position.y + 30)
                        {
                            _transform.position = new Vector3(_transform.position.x, AnexadoEm.CachedTransform.position.y + 30, _transform.position.z);
                        }
                    }
                    if (!Blocked && !Combinando)
                    {
                        TempoParado = 0;
                    }
                    // Set to 1 on every sliding frame; after the token stops, the next Update's
                    // decrement brings it to 0.
                    EmMovimento = 1;
                    // Move Vertical
                }
            }
            // Horizontal moves go at QuedaSpeed both ways and snap onto the tab's x when they pass
            // it.
            if (_transform.position.x != AnexadoEm.CachedTransform.position.x)
            {
                if (_transform.position.x < AnexadoEm.CachedTransform.position.x)
                {
                    _transform.Translate((Time.deltaTime * Board.board.Configuration.QuedaSpeed), 0, 0);
                    Board.board.ParadoTickCount = 0;
                    if (_transform.position.x > AnexadoEm.CachedTransform.position.x)
                    {
                        _transform.position = new Vector3(AnexadoEm.CachedTransform.position.x, _transform.position.y, _transform.position.z);
                    }
                }
                else
                {
                    _transform.Translate(-(Time.deltaTime * Board.board.Configuration.QuedaSpeed), 0, 0);
                    Board.board.ParadoTickCount = 0;
                    if (_transform.position.x < AnexadoEm.CachedTransform.position.x)
                    {
                        _transform.position = new Vector3(AnexadoEm.CachedTransform.position.x, _transform.position.y, _transform.position.z);
                    }
                }
                EmMovimento = 1;
                Board.board.LastMovementTickCount = 0;
                if (!Blocked && !Combinando)
                {
                    TempoParado = 0;
                }
                // Move Horizontal
            }
        }
    }

    /// <summary>
    /// Blocks the token and resets the hint timer. A plain token on a gold tile lets the tab handle
    /// it and counts toward matching token objectives. Unless QuebraLaterais is false or the
    /// neighbours were already broken this frame, it also breaks its four neighbours.
    /// </summary>
    public void BeforeDespawn(bool CriaPowerUp = true, bool QuebraLaterais = true)
    {
        SetBlocked("BeforeDespawn");

        Board.board.HintTickCount = 0;
        if (Info.TipoToken == TipoToken.Token && AnexadoEm)
        {
            if (AnexadoEm.GoldTile > 0)
            {
                AnexadoEm.KillSpecialTokenIfPossible(this);
            }
            CheckObjectiveParticle();
            JaQuebrouCoisasEmbaixo = true;
        }
        if (Info.TipoToken == TipoToken.Token && QuebraLaterais && !JaChecouLaterais && AnexadoEm)
        {
            QuebraAnexadoLaterais();
        }
    }
    /// <summary>
    /// Passes the token to each of the five token objectives; only those still open with the same
    /// sprite id gain one.
    /// </summary>
    private void CheckObjectiveParticle()
    {
        SpawnParticleIfCan(Board.board.Objectives.Token1);
        SpawnParticleIfCan(Board.board.Objectives.Token2);
        SpawnParticleIfCan(Board.board.Objectives.Token3);
        SpawnParticleIfCan(Board.board.Objectives.Token4);
        SpawnParticleIfCan(Board.board.Objectives.Token5);
    }
    public void SpawnParticleIfCan(BoardObjective _objective)
    {
        if (_objective.ExistsAndNotCompleted() && Info.TokenSprite == _objective.spriteId)
        {
            _objective.QtdeCompleted++;
        }
    }
    /// <summary>
    /// In the editor, removing a BigRock centre also removes its pieces. Tokens not spawned from
    /// the pool are left alone.
    /// </summary>
    public void Despawn()
    {
        if (Board.board.EditorMode && PresoPattern == TabObstacle.BigRock)
        {
            RemoveBigRock();
        }
        if (PoolManager.Pools["BoardItems"].IsSpawned(transform))
        {
            // The tab is released before the despawn, since OnDespawned reads _lastAnexadoEm to
            // find where to spawn a follow-up.
            AnexadoEm = null;
            PoolManager.Pools["BoardItems"].Despawn(transform);
        }
    }

    /// <summary>
    /// Clears the pattern first, which hides the rock, then despawns the token on each of the eight
    /// neighbouring tabs that has one.
    /// </summary>
    public void RemoveBigRock()
    {
        PresoPattern = TabObstacle.None;
        if (AnexadoEm)
        {
            if (AnexadoEm && AnexadoEm.TopLeft && AnexadoEm.TopLeft.Token)
                AnexadoEm.TopLeft.Token.Despawn();
            if (AnexadoEm && AnexadoEm.Top && AnexadoEm.Top.Token)
                AnexadoEm.Top.Token.Despawn();
            if (AnexadoEm && AnexadoEm.TopRight && AnexadoEm.TopRight.Token)
                AnexadoEm.TopRight.Token.Despawn();

            if (AnexadoEm && AnexadoEm.Left && AnexadoEm.Left.Token)
                AnexadoEm.Left.Token.Despawn();
            if (AnexadoEm && AnexadoEm.Right && AnexadoEm.Right.Token)
                AnexadoEm.Right.Token.Despawn();

            if (AnexadoEm && AnexadoEm.DownLeft && AnexadoEm.DownLeft.Token)
                AnexadoEm.DownLeft.Token.Despawn();
            if (AnexadoEm && AnexadoEm.Down && AnexadoEm.Down.Token)
                AnexadoEm.Down.Token.Despawn();
            if (AnexadoEm && AnexadoEm.DownRight && AnexadoEm.DownRight.Token)
                AnexadoEm.DownRight.Token.Despawn();
        }
    }

    /// <summary>
    /// Configures a freshly spawned token. It sets the type, registers keys and locks on the board,
    /// and attaches to _startat, which must not be null. It places the token 10 units in front of
    /// the tab, sets the sprite and starts the fade-in, or shows full alpha when FadeIn is false.
    /// Power-ups, imps and level items add their own entry animations.
    /// </summary>
    public void Init(BoardTab _startat, bool FadeIn, TipoToken _tipo, Sprite LevelItemSprite = null)
    {
        Info.Configure(_tipo);
        // The name is built before TrocaTipo, so for plain tokens it uses the sprite the instance
        // carried in.
        name = _tipo + (_tipo == TipoToken.Token ? "_" + tokenSprite.sprite.name : "");
        switch (_tipo)
        {
            case TipoToken.Key1:
                Board.board.Key1 = this;
                ShowAndAnimateKey();
                break;
            case TipoToken.Key2:
                Board.board.Key2 = this;
                ShowAndAnimateKey();
                break;
            case TipoToken.Key3:
                Board.board.Key3 = this;
                ShowAndAnimateKey();
                break;
            case TipoToken.Key4:
                Board.board.Key4 = this;
                ShowAndAnimateKey();
                break;
            case TipoToken.Lock1:
                LockGlow.gameObject.SetActive(true);
                Board.board.Lock1 = this;
                break;
            case TipoToken.Lock2:
                LockGlow.gameObject.SetActive(true);
                Board.board.Lock2 = this;
                break;
            case TipoToken.Lock3:
                LockGlow.gameObject.SetActive(true);
                Board.board.Lock3 = this;
                break;
            case TipoToken.Lock4:
                LockGlow.gameObject.SetActive(true);
                Board.board.Lock4 = this;
                break;
        }
        gameObject.transform.localScale = Vector3.one;
        AnexadoEm = _startat;
        transform.position = new Vector3(AnexadoEm.transform.position.x, AnexadoEm.transform.position.y, AnexadoEm.transform.position.z - 10);
        // An empty Info.TokenSprite makes TrocaTipo pick a random available token.
        TrocaTipo(Info.TokenSprite);
        Alpha = 0;
        gameObject.transform.parent = Board.board.transform;
        // Aparecendo stays true even without FadeIn; since Alpha is already 1, Update's fade-in
        // path ends it on the next playing frame.
        Aparecendo = true;
        if (!FadeIn)
        {
            Alpha = 1f;
        }
        // Power-up sprites pop from zero to full scale over 0.5 s, blocking focus through
        // AnimandoTween until done, and draw one layer above plain tokens (6 against 5).
        if (_tipo >= TipoToken.PowerUp01 && _tipo <= TipoToken.PowerUp03B)
        {
            AnimandoTween = true;

            tokenSprite.transform.localScale = new Vector3(0f, 0f, 1f);
            tokenSprite.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutElastic).OnComplete(() =>
            {
                AnimandoTween = false;
            });
        }
        // An imp grows over 0.5 s and joins the board's ImpList.
        if (_tipo == TipoToken.Imp)
        {
            AnimandoTween = true;
            DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx_imp_grow");
            transform.localScale = new Vector3(0f, 0f, 1f);
            transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
            {
                AnimandoTween = false;
            });
            Board.board.ImpList.Add(this);
        }
        // A level item hides the token sprite, shows LevelItemSprite, and swings and pulses like a
        // key.
        if (_tipo == TipoToken.LevelItem)
        {
            tokenSprite.enabled = false;
            ItemSprite.sprite = LevelItemSprite;
            ConfigureLevelItemSortingOrder();
            ItemSprite.gameObject.SetActive(true);
            Board.board.LevelItemsList.Add(this);
            ItemSprite.transform.localEulerAngles = new Vector3(0, 0, -8f);
            ItemSprite.transform.DOLocalRotate(new Vector3(0, 0, 8f), 3f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            ItemSprite.transform.DOScale(new Vector3(0.85f, 0.85f, 0.85f), 4f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }
        if (_tipo == TipoToken.Token || _tipo == TipoToken.LevelItem)
        {
            Board.board.TotalTokensLivres++;
        }
        if (Info.TipoToken >= TipoToken.PowerUp01 && Info.TipoToken <= TipoToken.PowerUp03B)
        {
            tokenSprite.sortingOrder = 6;
        }
    }

    /// <summary>
    /// True when any one fall lock is set: blocked, PodeCair off, or an obstacle.
    /// </summary>
    public bool TemAlgumaTravaParaCair()
    {
        return Blocked || !Info.PodeCair || PresoPattern != TabObstacle.None;
    }
    /// <summary>
    /// The full idle test for moving a token: not appearing, tweening, dying, blocked, trapped, on
    /// cooldown, shuffling or swapping.
    /// </summary>
    public bool PodeCair()
    {
        return !Aparecendo && !AnimandoTween && !Morrendo && !Blocked && Info.PodeCair && PresoPattern == TabObstacle.None && BlockedMatchTickCount <= 0 && FazendoShuffleCom == null && FazendoSwapCom == null;
    }
    /// <summary>
    /// Stops the level item particle and frees the tab, so the board can refill it while the token
    /// plays its own exit.
    /// </summary>
    public void Desanexa()
    {
        LevelItemParticle.Stop();
        AnexadoEm.Token = null;
        AnexadoEm = null;
    }
    /// <summary>
    /// Resolves a match started from this token. It collects this token, its partners and their
    /// partners without duplicates, then either merges a big match into a power-up or kills each
    /// token with KillMatch.
    /// </summary>
    public void FazCombinacao()
    {
        if (HintArrow.instance != null)
        {
            HintArrow.instance.Hide();
        }
        List<Token> TokensAMatar = new List<Token>();
        TokensAMatar.Add(this);
        // TokenCasa is the lowest TempoParado among tokens without an obstacle, starting from this
        // one. For a swapped token at 0 against settled ones at 3 s, the swapped one wins.
        Token TokenCasa = this;
        for (int i = 0; i < CombinandoCom.Count; i++)
        {
            Token Tok = CombinandoCom[i];
            Tok.Combinando = true;
            if (Tok.TempoParado < TokenCasa.TempoParado && Tok.PresoPattern == TabObstacle.None) TokenCasa = Tok;
            if (!TokensAMatar.Contains(Tok))
            {
                TokensAMatar.Add(Tok);
            }
            for (int i2 = 0; i2 < Tok.CombinandoCom.Count; i2++)
            {

                Token Tok2 = Tok.CombinandoCom[i2];
                Tok2.Combinando = true;
                if (Tok2.TempoParado < TokenCasa.TempoParado && Tok2.PresoPattern == TabObstacle.None) TokenCasa = Tok2;
                if (!TokensAMatar.Contains(Tok2))
                {
                    TokensAMatar.Add(Tok2);
                }
            }
        }
        Board.board.Statistics.Matchs++;
        CombinandoCom.Clear();

        // A merge needs five or more tokens, or four on Casual, with no power-up and no trapped
        // token among them.
        if ((TokensAMatar.Count == 4 && Main.main.Player.SaveData.Difficulty == Difficulty.Casual) || TokensAMatar.Count >= 5)
        {
            if (!TemPowerUp(TokensAMatar) && !TemPreso(TokensAMatar))
            {
                Token TokenToUse = TokenCasa;
                foreach (Token Tok in TokensAMatar)
                {
                    // If the player's touched token is in the match, the power-up forms there
                    // instead of at TokenCasa.
                    if (Board.board.TokenTouch1 == Tok || Board.board.TouchedToken == Tok)
                    {
                        TokenToUse = Board.board.TouchedToken != null ? Board.board.TouchedToken : Board.board.TokenTouch1;
                    }
                }
                foreach (Token Tok in TokensAMatar)
                {
                    Tok.CombinandoCom.Clear();
                    Tok.CombinandoComLinha.Clear();
                    Tok.CombinandoComColuna.Clear();
                    // BeforeDespawn(false, false) skips its own neighbour breaking, since
                    // QuebraAnexadoLaterais is called right after each token starts flying.
                    Tok.BeforeDespawn(false, false);
                    Tok.transform.DOMove(TokenToUse.transform.position, 0.4f).SetDelay(0.2f).SetEase(Ease.OutSine);
                    Tok.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.3f).SetEase(Ease.InOutBounce);
                    // Each token flies to TokenToUse from 0.2 s, bumps to 1.2, then shrinks to
                    // zero from 0.3 s and despawns at the end; TokenToUse's OnDespawned then
                    // spawns the power-up named in SpawnAoMorrer.
                    Tok.transform.DOScale(new Vector3(0f, 0f, 0f), 0.3f).SetDelay(0.3f).SetEase(Ease.InBack).OnComplete(Tok.Despawn);
                    Tok.QuebraAnexadoLaterais();
                }
                // True when some pair differs in both Linha and Coluna, as an L or T shape does.
                // Example: (2,3),(3,3),(4,3),(4,4),(4,5) gives true from (2,3) and (4,4), so
                // PowerUp02; a straight line does not.
                bool DiferentesLinhas = false;
                for (int i = 0; i < TokensAMatar.Count; i++)
                {
                    Token TokTest1 = TokensAMatar[i];
                    for (int k = 0; k < TokensAMatar.Count; k++)
                    {
                        Token TokTest2 = TokensAMatar[k];
                        if (TokTest2.AnexadoEm.Linha != TokTest1.AnexadoEm.Linha && TokTest2.AnexadoEm.Coluna != TokTest1.AnexadoEm.Coluna)
                        {
                            DiferentesLinhas = true;
                            break;
                        }
                    }
                }
                if (DiferentesLinhas)
                {
                    TokenToUse.SpawnAoMorrer = "PowerUp02";
                }
                else if (TokensAMatar.Count == 4)
                {
                    TokenToUse.SpawnAoMorrer = "PowerUp01";
                }
                else if (TokensAMatar.Count >= 5)
                {
                    // For a straight five or longer, if the first two tokens differ in Linha the
                    // result is PowerUp03A (rockets up and down), otherwise PowerUp03B (left and
                    // right).
                    TokenToUse.SpawnAoMorrer = TokensAMatar[0].AnexadoEm.Linha != TokensAMatar[1].AnexadoEm.Linha ? "PowerUp03A" : "PowerUp03B";
                }
                else
                {
                    TokenToUse.SpawnAoMorrer = tokenSprite.sprite.name;
                }

                Board.board.Statistics.Bomb++;
                MasterAudio.PlaySound("sfx-token-match");
                MasterAudio.PlaySound("sfx_generate_powerup");
                // The score is 30 plus 30 per token beyond three (3 gives 30, 5 gives 90), passed
                // with the current bonus multiplier, which then grows.
                ScoreEffect.Spawn(30 + (30 * (TokensAMatar.Count - 3)), TokenCasa.AnexadoEm.transform.position, Board.board.Statistics.BonusMultiplier, true);
                Board.board.Statistics.AddBonusMultiplier();
                return;
            }
        }
        // Pitch rises 0.025 per multiplier step, so a multiplier of 4 plays at 1.1.
        MasterAudio.PlaySound("sfx-token-match", 1f, 1f + (Board.board.Statistics.BonusMultiplier * 0.025f));
        ScoreEffect.Spawn(30 + (30 * (TokensAMatar.Count - 3)), TokenCasa.AnexadoEm.transform.position, Board.board.Statistics.BonusMultiplier, true);
        Board.board.Statistics.AddBonusMultiplier();
        foreach (Token Tok in TokensAMatar)
        {
            Tok.KillMatch();
            Tok.CombinandoCom.Clear();
            Tok.CombinandoComLinha.Clear();
            Tok.CombinandoComColuna.Clear();
        }
    }

    /// <summary>
    /// Asks the four orthogonal neighbour tabs to break whatever they hold, passing BlockedID; the
    /// flag is set even when the token has no tab.
    /// </summary>
    public void QuebraAnexadoLaterais()
    {
        JaChecouLaterais = true;
        if (AnexadoEm == null)
        {
            return;
        }
        if (AnexadoEm.Left != null)
        {
            AnexadoEm.Left.QuebraSeTiverAlgo(BlockedID);
        }
        if (AnexadoEm.Right != null)
        {
            AnexadoEm.Right.QuebraSeTiverAlgo(BlockedID);
        }
        if (AnexadoEm.Top != null)
        {
            AnexadoEm.Top.QuebraSeTiverAlgo(BlockedID);
        }
        if (AnexadoEm.Down != null)
        {
            AnexadoEm.Down.QuebraSeTiverAlgo(BlockedID);
        }
    }

    /// <summary>
    /// True when any token in the list is a power-up type.
    /// </summary>
    private bool TemPowerUp(List<Token> tokensAMatar)
    {
        foreach (Token Tok in tokensAMatar)
        {
            if (Tok.Info.TipoToken >= TipoToken.PowerUp01 && Tok.Info.TipoToken <= TipoToken.PowerUp03B)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// True when any token in the list has an obstacle.
    /// </summary>
    private bool TemPreso(List<Token> tokensAMatar)
    {
        foreach (Token Tok in tokensAMatar)
        {
            if (Tok.PresoPattern != TabObstacle.None)
            {
                return true;
            }
        }
        return false;
    }
    public void TweenRotation(float Value)
    {
        Rotation = Value;
    }
    /// <summary>
    /// Returns the token with the lowest TempoParado; because of &lt;=, a tie goes to the later
    /// entry. An empty list throws on the first index.
    /// </summary>
    private Token TokenAcabouMover(List<Token> tokensAMatar)
    {
        Token TokenAConsiderar = tokensAMatar[0];
        foreach (Token Tok in tokensAMatar)
        {
            if (Tok.TempoParado <= TokenAConsiderar.TempoParado)
            {
                TokenAConsiderar = Tok;
            }
        }
        return TokenAConsiderar;
    }

    /// <summary>
    /// A trapped token only loses obstacle strength and a blocked one is skipped. Otherwise the
    /// token is blocked, fades over 0.4 s, breaks its neighbours, shrinks, and then Mata runs
    /// without sound. The match effect draws at sorting order 100.
    /// </summary>
    private void KillMatch()
    {
        if (CheckPreso())
        {
            return;
        }
        if (Blocked)
        {
            return;
        }
        SetBlocked("KillMatch");
        DOTween.ToAlpha(() => tokenSprite.color, x => tokenSprite.color = x, 0f, 0.4f);
        QuebraAnexadoLaterais();
        transform.DOScale(new Vector3(0f, 0f, 1f), 0.4f).SetEase(Ease.InBack).OnComplete(() =>
        {
            Mata(1f, false);
        });

        PoolManager.Pools["BoardItems"].Spawn("TokenMatchEffect", AnexadoEm.transform.position, Quaternion.identity).GetComponent<Renderer>().sortingOrder = 100;
    }
    /// <summary>
    /// Returns true whenever the attached token has an obstacle, also while a chain is still
    /// mid-break. A chain breaks after a 0.6 s pulse that starts only if none is running, so hits
    /// during the pulse do not count twice. Ice needs two hits, ice_01 to ice_02 and then free.
    /// Each freed token scores 150, advances its objective and adds one to TotalTokensLivres.
    /// </summary>
    public bool CheckPreso()
    {
        if (!AnexadoEm)
        {
            return false;
        }
        if (PresoPattern != TabObstacle.None)
        {
            if (PresoPattern == TabObstacle.Chain && !DOTween.IsTweening(Obstacle.transform))
            {
                Obstacle.transform.DOScale(Vector3.one * 1.1f, 0.6f).SetEase(Ease.InOutBounce).OnComplete(() =>
                {
                    PoolManager.Pools["BoardItems"].Spawn("chain_break", transform.position, Quaternion.identity);
                    DarkTonic.MasterAudio.MasterAudio.PlaySound("chain_break");
                    PresoPattern = TabObstacle.None;
                    ScoreEffect.Spawn(150, transform.position, 1, true);
                    Board.board.Objectives.Chain.QtdeCompleted++;
                    Board.board.TotalTokensLivres++;
                });
            }
            if (PresoPattern == TabObstacle.Ice)
            {
                PoolManager.Pools["BoardItems"].Spawn("ice_break", transform.position, Quaternion.identity);
                DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx_ice");
                if (Obstacle.sprite.name == "ice_01")
                {
                    Obstacle.sprite = Board.board.getTokenSprite("ice_02");
                }
                else
                {
                    PresoPattern = TabObstacle.None;
                    ScoreEffect.Spawn(150, transform.position, 1, true);
                    Board.board.Objectives.Ice.QtdeCompleted++;
                    Board.board.TotalTokensLivres++;
                }
            }
            JaQuebrouCoisasEmbaixo = true;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns true only when the token is now dying. A trapped token loses obstacle strength and
    /// is unblocked; an appearing token, or one moving under a tween when IgnoreIfMoving holds, is
    /// spared; a power-up fires instead. The score effect comes before those checks, so it can show
    /// on calls that return false.
    /// </summary>
    public bool Mata(float _fadeOutMultiplier = 1f, bool PlaySound = true, bool IgnoreIfMoving = true)
    {
        FadeOutMultiplier = _fadeOutMultiplier;
        if (CheckPreso())
        {
            Blocked = false;
            return false;
        }
        if (PlaySound && !Morrendo && Info.TipoToken == TipoToken.Token)
            ScoreEffect.Spawn(30, transform.position, 1, true);
        if (Aparecendo || (EmMovimento > 0 && AnimandoTween && IgnoreIfMoving))
        {
            return false;
        }
        if (Info.TipoToken >= TipoToken.PowerUp01 && Info.TipoToken <= TipoToken.PowerUp03B)
        {
            ExplodePowerUp();
            return false;
        }
        Morrendo = true;
        SetBlocked("Mata");
        if (PlaySound)
        {
            MasterAudio.PlaySound("sfx-token-match");
        }
        return true;
    }
    /// <summary>
    /// Sets the sprite by name, or a random available token when the name is empty. Bigrock pieces
    /// show the rock sprite in place of the token, at local z -6 on a BigRock centre and -5
    /// otherwise; keys keep the token sprite hidden.
    /// </summary>
    public void TrocaTipo(string _tokenname = "")
    {
        tokenname = _tokenname == "" ? Board.board.Info.AvailableTokens[UnityEngine.Random.Range(0, Board.board.Info.AvailableTokens.Count)] : _tokenname;
        Info.TokenSprite = tokenname;
        if (Info.TipoToken >= TipoToken.Bigrock_01 && Info.TipoToken <= TipoToken.Bigrock_08)
        {
            Rock.gameObject.SetActive(true);
            Rock.GetComponent<SpriteRenderer>().sprite = Board.board.getTokenSprite(tokenname);
            tokenSprite.enabled = false;
            Rock.transform.localPosition = PresoPattern == TabObstacle.BigRock ? new Vector3(0, 0, -6f) : new Vector3(0, 0, -5f);
        }
        else
        {
            Rock.gameObject.SetActive(false);
            tokenSprite.sprite = Board.board.getTokenSprite(tokenname);
            tokenSprite.enabled = Info.TipoToken < TipoToken.Key1 || Info.TipoToken > TipoToken.Key4;
        }
        if (Info.TipoToken == TipoToken.Token)
        {
            // Plain token names are expected as token followed by digits, so token3 gives TokenID
            // 3; any other name makes int.Parse throw.
            TokenID = int.Parse(tokenname.Replace("token", ""));
        }
        else
        {
            TokenID = -1;
        }
    }
    /// <summary>
    /// Places the token on the tab at once, at the tab's own z rather than the 10-unit offset Init
    /// uses.
    /// </summary>
    public void MovePara(int coluna, int linha)
    {
        AnexadoEm = Board.board.Tabs[coluna, linha];
        Board.board.Tabs[coluna, linha].Token = this;
        transform.position = new Vector3(AnexadoEm.transform.position.x, AnexadoEm.transform.position.y, AnexadoEm.transform.position.z);
    }
    /// <summary>
    /// Assigns a new tab without moving the transform, so Update slides the token down to it;
    /// Caindo asks for a bounce on landing, and any pending bounce is cancelled.
    /// </summary>
    public void Derruba(int Col, int Row)
    {
        AnexadoEm = Board.board.Tabs[Col, Row];
        Board.board.Tabs[Col, Row].Token = this;
        NeedCheckPrecisaQuicar = 0;
        Board.board.CheckNoMoreMoves = 0;
        Caindo = true;
    }
    /// <summary>
    /// Pairs the two tokens and moves each along a curved path to the other's position, scaling to
    /// 1.5 and back; only this token's path calls EndShuffle. Tokens without a tab are ignored.
    /// </summary>
    public void FazShuffleCom(Token token2)
    {
        if (AnexadoEm == null || token2.AnexadoEm == null)
        {
            return;
        }
        tokenSprite.sortingOrder = 1000;
        token2.tokenSprite.sortingOrder = 1000;
        FazendoShuffleCom = token2;
        token2.FazendoShuffleCom = this;
        // Coluna / 25 is integer division, so the start delay is 1 s for columns 0-24 and 2 s from
        // column 25.
        float Delay = (1 + (AnexadoEm.Coluna / 25));

        transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 1).SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo).SetDelay(Delay);
        if (token2 != this)
        {
            token2.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 1).SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo).SetDelay(Delay);
        }

        // Both paths pass four random points, with x and y in -100..99 at z -500, and take 2 s.
        transform.DOPath(new Vector3[] {
                 transform.position,
                 new Vector3(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100), -500),
                 new Vector3(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100), -500),
                 new Vector3(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100), -500),
                 new Vector3(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100), -500),
                 token2.transform.position }, 2f, PathType.CatmullRom).SetEase(Ease.InSine).OnComplete(EndShuffle).SetDelay(Delay);
        if (token2 != this)
        {
            token2.transform.DOPath(new Vector3[] {
                 token2.transform.position,
                 new Vector3(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100), -500),
                 new Vector3(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100), -500),
                 new Vector3(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100), -500),
                 new Vector3(UnityEngine.Random.Range(-100, 100), UnityEngine.Random.Range(-100, 100), -500),
                 transform.position }, 2f, PathType.CatmullRom).SetEase(Ease.InSine).SetDelay(Delay);
        }

    }

    /// <summary>
    /// Swaps the tabs, restores sorting order 5 on both tokens and clears both shuffle links.
    /// </summary>
    private void EndShuffle()
    {
        TrocaPosicaoCom(FazendoShuffleCom);
        tokenSprite.sortingOrder = 5;
        FazendoShuffleCom.tokenSprite.sortingOrder = 5;
        FazendoShuffleCom.FazendoShuffleCom = null;
        FazendoShuffleCom = null;
    }

    /// <summary>
    /// Meant for the current shuffle partner, since the second Desanexa acts on FazendoShuffleCom.
    /// This token takes the partner's old tab if that tab is still empty, or else is removed; the
    /// partner takes this token's old tab if it is still detached, or else is removed.
    /// </summary>
    public void TrocaPosicaoCom(Token _token)
    {
        BoardTab Tab1 = AnexadoEm;
        BoardTab Tab2 = _token.AnexadoEm;
        // A token paired with itself stays where it is.
        if (_token == this)
        {
            return;
        }

        Desanexa(); FazendoShuffleCom.Desanexa();

        if (Tab2.Token == null)
        {
            AnexadoEm = Tab2;
        }
        else
        {
            Extermina();
        }
        if (_token.AnexadoEm == null)
        {
            _token.AnexadoEm = Tab1;
        }
        else
        {
            _token.Extermina();
        }
    }
    /// <summary>
    /// True only if every entry is a plain token with the same TokenID; a null entry gives false
    /// and an empty array gives true. In help swap mode, the first success moves these tokens, this
    /// one and the hint arrow to the UIGlobal layer and places the help form according to this
    /// token's y.
    /// </summary>
    public bool CombinaCom(Token[] boardTokens)
    {
        foreach (Token boardToken in boardTokens)
        {
            if (!boardToken || boardToken.Info.TipoToken != TipoToken.Token || boardToken.TokenID != TokenID)
            {
                return false;
            }
        }
        if (Board.board.ShowingHelpSwapMode)
        {
            Board.board.ShowingHelpSwapMode = false;
            foreach (Token Tok in boardTokens)
            {
                LevelInterface.instance.formHelp.HelpTokens.Add(Tok);
                Tok.tokenSprite.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
            }
            LevelInterface.instance.formHelp.HelpTokens.Add(this);
            tokenSprite.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
            // A local y below 500 puts the form at 220, otherwise at -220.
            LevelInterface.instance.formHelp.GetComponent<RectTransform>().anchoredPosition = transform.localPosition.y < 500 ? new Vector2(27, 220) : new Vector2(27, -220);
            LevelInterface.instance.HintArrow.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
        }
        return true;
    }

    /// <summary>
    /// Each shake lasts 1/_speed seconds and loops 3*_speed times as a yoyo. Speed 5 gives 0.2 s
    /// over 15 loops, three seconds in all; speed 1 gives three one-second loops.
    /// </summary>
    public void Treme(float _speed = 1)
    {
        transform.DOShakeRotation(1f / _speed, new Vector3(0, 0, 15f), 10, 90f).SetLoops((int)(3f * _speed), LoopType.Yoyo);
    }
    /// <summary>
    /// Exact float compare on x and y, with z ignored, which works because Update snaps positions
    /// exactly onto the tab; the token needs a tab.
    /// </summary>
    public bool NaPosicaoAnexado()
    {
        return _transform.position.x == AnexadoEm.CachedTransform.position.x && _transform.position.y == AnexadoEm.CachedTransform.position.y;
    }
    /// <summary>
    /// Rebuilds the runs through this token: consecutive combinable tokens with the same TokenID to
    /// the left and right, then up and down. A direction pair is kept only with at least two
    /// tokens, which makes three in a line with this one. Example: same ids at Coluna 3 and 5
    /// around this one at 4 give two, so they are kept. The scans skip index 0 and the last index
    /// in both directions.
    /// </summary>
    public void CheckCombinandoCom()
    {
        CombinandoCom.Clear();
        CombinandoComColuna.Clear();
        CombinandoComLinha.Clear();
        if (!AnexadoEm)
        {
            return;
        }
        BoardTab _tab;
        for (int i = AnexadoEm.Coluna - 1; i > 0; i--)
        {
            _tab = Board.board.Tabs[i, AnexadoEm.Linha];
            if (!_tab.TemAlgo() || !_tab.Token.PodeCombinar() || _tab.Token.TokenID != TokenID)
            {
                break;
            }
            CombinandoComColuna.Add(_tab.Token);
            if (_tab.Token.Aparecendo)
            {
                _tab.Token.Aparecendo = false;
            }
        }
        for (int i = AnexadoEm.Coluna + 1; i < Board.board.Info.TotalColunas - 1; i++)
        {
            _tab = Board.board.Tabs[i, AnexadoEm.Linha];
            if (!_tab.TemAlgo() || !_tab.Token.PodeCombinar() || _tab.Token.TokenID != TokenID)
            {
                break;
            }
            CombinandoComColuna.Add(_tab.Token);
            if (_tab.Token.Aparecendo)
            {
                _tab.Token.Aparecendo = false;
            }
        }
        if (CombinandoComColuna.Count < 2)
        {
            CombinandoComColuna.Clear();
        }
        for (int i = AnexadoEm.Linha - 1; i > 0; i--)
        {
            _tab = Board.board.Tabs[AnexadoEm.Coluna, i];
            if (!_tab.TemAlgo() || !_tab.Token.PodeCombinar() || _tab.Token.TokenID != TokenID)
            {
                break;
            }
            CombinandoComLinha.Add(_tab.Token);
            if (_tab.Token.Aparecendo)
            {
                _tab.Token.Aparecendo = false;
            }
        }
        for (int i = AnexadoEm.Linha + 1; i < Board.board.Info.TotalLinhas - 1; i++)
        {
            _tab = Board.board.Tabs[AnexadoEm.Coluna, i];
            if (!_tab.TemAlgo() || !_tab.Token.PodeCombinar() || _tab.Token.TokenID != TokenID)
            {
                break;
            }
            CombinandoComLinha.Add(_tab.Token);
            if (_tab.Token.Aparecendo)
            {
                _tab.Token.Aparecendo = false;
            }
        }
        if (CombinandoComLinha.Count < 2)
        {
            CombinandoComLinha.Clear();
        }
        CombinandoCom.AddRange(CombinandoComColuna);
        CombinandoCom.AddRange(CombinandoComLinha);
    }
    /// <summary>
    /// this == null uses Unity's check for a destroyed object. Removal here skips the fade and goes
    /// straight to BeforeDespawn, then Despawn.
    /// </summary>
    public void Extermina(bool GeraScore = false)
    {
        if (this == null)
        {
            return;
        }
        if (GeraScore)
        {
            ScoreEffect.Spawn(30, transform.position, 1, true);
        }
        BeforeDespawn(true);
        Despawn();
    }
    /// <summary>
    /// False while dying or tweening; otherwise asks the board about each of the eight surrounding
    /// positions and returns true on the first hit.
    /// </summary>
    public bool CheckGrowImp()
    {
        if (Morrendo)
        {
            return false;
        }
        if (DOTween.IsTweening(transform))
        {
            return false;
        }
        if (Board.board.BoardTokenInColunaLinhaGrowImp(AnexadoEm.Coluna, AnexadoEm.Linha - 1)
    || Board.board.BoardTokenInColunaLinhaGrowImp(AnexadoEm.Coluna, AnexadoEm.Linha + 1)
    || Board.board.BoardTokenInColunaLinhaGrowImp(AnexadoEm.Coluna - 1, AnexadoEm.Linha)
    || Board.board.BoardTokenInColunaLinhaGrowImp(AnexadoEm.Coluna + 1, AnexadoEm.Linha)
    || Board.board.BoardTokenInColunaLinhaGrowImp(AnexadoEm.Coluna - 1, AnexadoEm.Linha - 1)
    || Board.board.BoardTokenInColunaLinhaGrowImp(AnexadoEm.Coluna - 1, AnexadoEm.Linha + 1)
    || Board.board.BoardTokenInColunaLinhaGrowImp(AnexadoEm.Coluna + 1, AnexadoEm.Linha - 1)
    || Board.board.BoardTokenInColunaLinhaGrowImp(AnexadoEm.Coluna + 1, AnexadoEm.Linha + 1))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A focusable plain token on a visible, unlocked tab is replaced by an imp: SpawnAoMorrer
    /// makes OnDespawned spawn one on the tab just left.
    /// </summary>
    public bool GrowImp()
    {
        if (AnexadoEm.IsInvisibleOrLocked())
        {
            return false;
        }
        if (this == null)
        {
            return false;
        }
        if (Info.TipoToken == TipoToken.Token && PodeFocar())
        {
            SpawnAoMorrer = "Imp";
            Despawn();
            return true;
        }
        return false;
    }
    /// <summary>
    /// Only marks the token as dying; Update then fades it and calls Extermina.
    /// </summary>
    public void Burn()
    {
        Morrendo = true;
    }
    /// <summary>
    /// Counts the imp objective at once, then shrinks the imp over 0.5 s and despawns it.
    /// </summary>
    public void KillImp()
    {
        Blocked = true;
        SetBlocked("KillImp");
        ScoreEffect.Spawn(200, transform.position, 1, true);
        transform.DOScale(new Vector3(0f, 0f, 1f), 0.5f).SetEase(Ease.InBounce).OnComplete(() =>
        {
            Despawn();
        });
        DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx_imp_kill");
        Board.board.Objectives.Imp.QtdeCompleted++;
    }
    /// <summary>
    /// Each hit raises the tab's NaoPodeChecarQuebraAgora to at least 0.6 and pulses the sprite
    /// over 0.3 s. At the pulse's end metal_01 becomes metal_02 and metal_02 becomes metal_03; any
    /// other sprite, metal_03 included, is destroyed with a 150 score.
    /// </summary>
    public void KillMetal()
    {
        if (AnexadoEm.NaoPodeChecarQuebraAgora < 0.6f)
        {
            AnexadoEm.NaoPodeChecarQuebraAgora = 0.6f;
        }
        tokenSprite.transform.DOScale(Vector3.one * 1.2f, 0.3f).SetEase(Ease.OutBounce).OnComplete(() =>
        {
            DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx_metal");
            tokenSprite.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
            switch (tokenSprite.sprite.name)
            {
                case "metal_01":
                    tokenSprite.sprite = Board.board.getTokenSprite("metal_02");
                    break;
                case "metal_02":
                    tokenSprite.sprite = Board.board.getTokenSprite("metal_03");
                    break;
                default:
                    ScoreEffect.Spawn(150, transform.position, 1, true);
                    KillMetalTile();
                    break;
            }
        });
    }
    /// <summary>
    /// Spawns the found effect aimed by SetDestino(true), counts the Metal objective and despawns.
    /// </summary>
    public void KillMetalTile()
    {
        PoolManager.Pools["BoardItems"].Spawn("GoldTokenFound", transform.position, Quaternion.identity).GetComponent<GoldTokenFound>().SetDestino(true);
        DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx_metal");
        Board.board.Objectives.Metal.QtdeCompleted++;
        Despawn();
    }
    /// <summary>
    /// Pulses to 1.2 over 0.5 s, then plays the break effect and despawns; OnDespawned counts the
    /// Gate objective while the board is playing.
    /// </summary>
    public void ScaleAndBreakeGate()
    {
        tokenSprite.transform.DOScale(Vector3.one * 1.2f, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
        {
            DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx_gate_break");
            PoolManager.Pools["BoardItems"].Spawn("gate_break", transform.position, Quaternion.identity);
            Despawn();
        });
    }

}
