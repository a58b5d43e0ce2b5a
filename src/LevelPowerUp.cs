/*
 * Runs one power-up slot in the level's power-up bar. It shows the charge (PowerUpSave.Tokens
 * against TokensToUnlock) as an animated fill, starts looping glow, rotation and scale tweens once
 * the slot is full, and lets the player spend the charge. Whirlwind fires on a press, and
 * FixedUpdate then waits for the board to settle before calling FazShuffle. The other kinds are
 * dragged out, and on release they run a coroutine over LevelPowerUpBar.instance.TokensAfetados.
 * State is shared through LevelPowerUpBar.instance (ActivePowerUp, the Help panel) and Main.main's
 * blocked-UI tick count. Start must load PowerUpSave before Update reads it, which is why Start
 * calls Update itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using DG.Tweening.Core;
using I2.Loc;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelPowerUp : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler
{
	[Header("Base")] public Image ItemSprite;
    public RectTransform ItemSpriteRect;
    public Image PowerFill;
    public Image PowerGlow;
    public RectTransform GameCanvas;
    public GameObject Level1;
    public GameObject Level2;
    public GameObject Level3;
    public GameObject PowerUpSprite;
    public RectTransform GlowHalo;
    public TextMeshProUGUI PorcentFillLabel;

    [Header("Config")] public LevelPowerUps PowerUp;
    public Sprite Sprite;
    /// <summary>
    /// Base cost in tokens. Start lowers it by 20 percent, rounded, for players at level 36 or
    /// above, so 50 becomes 40.
    /// </summary>
    public int TokensToUnlock = 50;
    public int PriceToUpgrade1 = 1500;
    public int PriceToUpgrade2 = 1500;

    [Header("RunTime")] public PowerUpSave PowerUpSave;
    public bool ReadyForUse;
    /// <summary>
    /// The three looping tweens started when the slot becomes ready are kept here so Update can
    /// kill them when the charge drops.
    /// </summary>
    public Tweener ActiveTween;
    public Tweener ActiveTween2;
    public Tweener ActiveTween3;
    /// <summary>
    /// World position of the icon taken in Start, before any drag reparents it; BackToStartPosition
    /// tweens back to it.
    /// </summary>
    public Vector3 startPosition;
    public Vector3 globalMousePos;
    public RectTransform OldCanvas;
    /// <summary>
    /// Charge shown by the fill: Tokens / TokensToUnlock * 0.94 while charging, snapped to 1 once
    /// the cost is reached, so only a full slot reaches 1. Input handlers compare against 1 to
    /// decide whether the power-up can be used.
    /// </summary>
    private float fillValue;
    private bool AnimandoFill;
    public bool Draging;
    /// <summary>
    /// Set by FazFuracao and cleared by FixedUpdate once the shuffle has started; while set, Update
    /// keeps the UI blocked.
    /// </summary>
    public bool FazFuracaoQuandoTiverTudoParado;
    public Vector3 DragOffSet;
    public Vector2 CheckOffSet;
    private bool UsingPowerUp;

    private void Awake()
    {
        DragOffSet = Vector3.zero;
        CheckOffSet = Vector3.zero;
        // The halo and the percent label start hidden; the label only fades in on pointer enter.
        GlowHalo.gameObject.SetActive(false);
        PorcentFillLabel.color = new Color(PorcentFillLabel.color.r, PorcentFillLabel.color.g, PorcentFillLabel.color.b,
            0);
    }

    private void Start()
    {
        // Outside play mode the component does no setup, and Update only renames the object.
        if (!Application.isPlaying)
        {
            return;
        }

        OldCanvas = ItemSprite.transform.parent.GetComponent<RectTransform>();
        startPosition = ItemSpriteRect.transform.position;
        ItemSprite.sprite = Sprite;

        if (Main.main.Player.SaveData.Level >= 36)
        {
            // Example: 50 * 0.8 = 40, so the cost can only go down here and is applied before the
            // first fill is computed.
            TokensToUnlock = Mathf.RoundToInt(TokensToUnlock * 0.8f);
        }

        PowerUpSave = Main.main.Player.GetPowerUpSave(PowerUp);
        PowerGlow.color = new Color(PowerGlow.color.r, PowerGlow.color.g, PowerGlow.color.b, 0);
        LevelPowerUpBar.instance.Help.transform.gameObject.SetActive(false);

        // Runs one Update now so the icon, the ready state and the tweens match the save before
        // the first frame. The lines after it then overwrite the fill directly, so the initial
        // charge shows without the 0.4 second animation.
        Update();
        //Primeira vez vai sem animação
        fillValue = ((float) PowerUpSave.Tokens / TokensToUnlock) * .94f;
        if (PowerUpSave.Tokens >= TokensToUnlock)
        {
            fillValue = 1;
        }

        PowerFill.fillAmount = fillValue;
        GlowHalo.gameObject.SetActive(false);
    }


    private void FixedUpdate()
    {
        if (FazFuracaoQuandoTiverTudoParado)
        {
            // Waits until the board has been still for more than half a tick count and also
            // reports it is really still. The flag is cleared before FazShuffle so the shuffle
            // starts only once per use.
            if (Board.board.ParadoTickCount > 0.5f)
            {
                if (Board.board.EstaTudoRealmenteParado())
                {
                    FazFuracaoQuandoTiverTudoParado = false;
                    MasterAudio.PlaySound("sfx_power_tornado");
                    Board.board.FazShuffle(0, ItemSprite.transform.position);
                }
            }
        }
    }

    private void Update()
    {
        if (FazFuracaoQuandoTiverTudoParado)
        {
            // Refreshed every frame while a whirlwind is pending, so the UI stays blocked until
            // FixedUpdate fires the shuffle.
            Main.main.SetBlockedUITickCount(.3f);
        }

        // The halo rides the top edge of the fill: at 0.47 it sits at y = 89 * 0.47 + 10 ≈ 51.8,
        // and it is hidden once the fill reaches 1.
        GlowHalo.anchoredPosition = new Vector2(0, 89 * PowerFill.fillAmount + 10);
        GlowHalo.gameObject.SetActive(PowerFill.fillAmount < 1);


        if (!Application.isPlaying)
        {
            name = "PowerUp_" + PowerUp;
            return;
        }

        if (fillValue < 1)
        {
            // The label is only rewritten while charging, so a full slot keeps its last text.
            // CeilToInt turns 0.47 into 47.
            PorcentFillLabel.text = string.Format("{0}%", Mathf.CeilToInt(fillValue * 100));
        }

        ItemSprite.gameObject.SetActive(PowerUpSave.Unlocked);

        if (LevelPowerUpBar.instance.ActivePowerUp == this)
        {
            // The icon grows to 1.1 while it is the bar's active power-up and shrinks back
            // otherwise. The IsTweening check stops a new scale tween starting every frame while
            // one is already running.
            if (ItemSpriteRect.transform.localScale.x <= 1 && !DOTween.IsTweening(ItemSpriteRect))
            {
                ItemSpriteRect.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.3f).SetEase(Ease.OutBack);
            }
        }
        else
        {
            if (ItemSpriteRect.transform.localScale.x > 1 && !DOTween.IsTweening(ItemSpriteRect))
            {
                ItemSpriteRect.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.InBack);
            }
        }


        if (!PowerUpSave.Unlocked)
        {
            // A locked power-up cannot hold a charge: its tokens are forced back to 0 every frame.
            PowerUpSave.Tokens = 0;
        }

        fillValue = ((float) PowerUpSave.Tokens / TokensToUnlock * .94f);
        if (PowerUpSave.Tokens >= TokensToUnlock)
        {
            fillValue = 1;
        }


        // Only one fill tween runs at a time; AnimandoFill is cleared on completion. If the target
        // moves during a tween, the next tween after it catches up.
        if (Math.Abs(PowerFill.fillAmount - fillValue) > 0 && !AnimandoFill)
        {
            DOTween.To(() => PowerFill.fillAmount, x => PowerFill.fillAmount = x, fillValue, 0.4f)
                .SetEase(Ease.OutSine).OnComplete(() => AnimandoFill = false);
            AnimandoFill = true;
        }


        if ((PowerUpSave.Tokens >= TokensToUnlock))
        {
            // ReadyForUse makes the switch to ready happen once. The glow yoyos to alpha 0.3, the
            // sprite spins a full turn every 16 seconds, and the icon pulses to 1.1.
            if (!ReadyForUse)
            {
                ReadyForUse = true;
                ActiveTween = DOTween.ToAlpha(() => PowerGlow.color, x => PowerGlow.color = x, 0.3f, 0.5f)
                    .SetLoops(-1, LoopType.Yoyo);
                ActiveTween2 = PowerUpSprite.transform.DOLocalRotate(new Vector3(0, 0, -360), 16, RotateMode.FastBeyond360)
                    .SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
                ActiveTween3 = ItemSpriteRect.DOScale(Vector3.one * 1.1f, 1f).SetLoops(-1, LoopType.Yoyo)
                    .SetEase(Ease.InOutSine);
                // The ready sound only plays after half a second of play time, so a slot already
                // full when the level loads stays silent.
                if (Board.board.Statistics.TimePlaying >= 0.5f)
                {
                    MasterAudio.PlaySound("sfx-powerupready");
                }
            }
        }
        else
        {
            // Runs every frame while below the cost. The reset block below only runs on the frame
            // the slot stops being ready, for example after a use sets Tokens to 0.
            if (ActiveTween != null) ActiveTween.Kill();
            if (ActiveTween2 != null) ActiveTween2.Kill();
            if (ActiveTween3 != null) ActiveTween3.Kill();
            if (ReadyForUse)
            {
                ReadyForUse = false;
                PowerUpSprite.transform.DOLocalRotate(Vector3.zero, 2f, RotateMode.FastBeyond360).SetEase(Ease.OutBack);
                PowerGlow.color = new Color(PowerGlow.color.r, PowerGlow.color.g, PowerGlow.color.b, 0);
                ItemSpriteRect.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.InBack);
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // With cheats on, Left Shift cycles the level 1, 2, 3, then back to 1, and Left Control
        // sets tokens to 500. fillValue still holds the last Update's value, so extra tokens only
        // count from the next frame.
        if (Main.main.IsCheatEnabled())
        {
            if (Input.GetKey(KeyCode.LeftShift))
            {
                PowerUpSave.Level++;
                if (PowerUpSave.Level > 3)
                {
                    PowerUpSave.Level = 1;
                }
            }

            if (Input.GetKey(KeyCode.LeftControl))
            {
                PowerUpSave.Tokens = 500;
            }
        }

        if (fillValue < 1)
        {
            return;
        }

        // Whirlwind is used by the press itself; every other kind only gets a scale-up here and is
        // used by dragging.
        if (PowerUp == LevelPowerUps.Whirlwind)
        {
            if (LevelInterface.instance.formPowerUpUnlocked.gameObject.activeSelf)
            {
                LevelInterface.instance.formPowerUpUnlocked.Close();
            }

            FazFuracao();
        }
        else
        {
            ItemSpriteRect.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.3f).SetEase(Ease.OutBack);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (LevelInterface.instance.formPowerUpUnlocked.gameObject.activeSelf)
        {
            LevelInterface.instance.formPowerUpUnlocked.Close();
        }

        // Whirlwind and uncharged slots never start a drag, so Draging stays false and OnEndDrag
        // ignores the release.
        if (PowerUp == LevelPowerUps.Whirlwind)
        {
            return;
        }

        if (fillValue < 1)
        {
            return;
        }

        LevelPowerUpBar.instance.ActivePowerUp = this;
        Draging = true;
        // Reparenting to GameCanvas and moving to the last sibling draws the icon above the rest
        // of the UI while dragged. BackToStartPosition restores OldCanvas.
        ItemSpriteRect.SetParent(GameCanvas);
        ItemSpriteRect.SetAsLastSibling();
    }

    public void FazFuracao()
    {
        // The charge is spent at once, so the fill starts draining while the shuffle still waits
        // for the board.
        PowerUpSave.Tokens = 0;
        FazFuracaoQuandoTiverTudoParado = true;
        Main.main.SetBlockedUITickCount(0.1f);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (PowerUp == LevelPowerUps.Whirlwind)
        {
            return;
        }

        if (fillValue < 1)
        {
            return;
        }

        // The icon only moves when the pointer ray hits the canvas plane; otherwise it stays where
        // it was.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(GameCanvas, eventData.position,
            eventData.pressEventCamera, out globalMousePos))
        {
            ItemSpriteRect.position = globalMousePos;
        }

        Draging = true;
        HideHelp();
        transform.position += DragOffSet;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (Draging == false)
        {
            return;
        }

        // Clearing ActivePowerUp lets Update scale the icon back down. Each board power-up runs
        // only when TokensAfetados has targets, and otherwise the icon just returns. Any enum
        // value not listed throws.
        LevelPowerUpBar.instance.ActivePowerUp = null;
        Draging = false;
        switch (PowerUp)
        {
            case LevelPowerUps.Wand:
                if (LevelPowerUpBar.instance.TokensAfetados.Count > 0)
                {
                    StartCoroutine(UseWand());
                    break;
                }

                BackToStartPosition();
                break;
            case LevelPowerUps.Hammer:
                if (LevelPowerUpBar.instance.TokensAfetados.Count > 0)
                {
                    StartCoroutine(UseHammer());
                    break;
                }

                BackToStartPosition();
                break;
            case LevelPowerUps.Lightning:
                if (LevelPowerUpBar.instance.TokensAfetados.Count > 0)
                {
                    StartCoroutine(UseLightning());
                    break;
                }

                BackToStartPosition();
                break;
            case LevelPowerUps.Whirlwind:
            {
                //Nada a fazer, este é ativado no OnPointerDown
                BackToStartPosition();
                break;
            }
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    IEnumerator UseLightning()
    {
        UsingPowerUp = true;
        PowerUpSave.Tokens = 0;
        MasterAudio.PlaySound("sfx_lightning");
        // The targets are copied so that changes to the shared TokensAfetados list during the
        // coroutine do not affect this run. This also guarantees ToKill is non-empty, which the
        // indexing below needs.
        List<Token> ToKill = new List<Token>();
        ToKill.AddRange(LevelPowerUpBar.instance.TokensAfetados);
        foreach (var token in ToKill)
        {
            token.SetBlocked("Lightning");
        }

        transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.2f).SetLoops(4, LoopType.Yoyo).SetEase(Ease.InOutBounce);

        // The bolt spawns at an offset from the icon, flashes to the last target and back within
        // 0.1 seconds, then visits the targets from last to first, 0.06 seconds apart.
        var Raio = PoolManager.Pools["BoardItems"].Spawn("Lightning",
            GameUtils.Translate(ItemSprite.transform.position, 10, -20), Quaternion.identity);
        Raio.transform.DOMove(ToKill[ToKill.Count - 1].transform.position, 0.05f).SetEase(Ease.InOutSine);
        Raio.transform.DOMove(GameUtils.Translate(ItemSprite.transform.position, 10, -20), 0.05f).SetEase(Ease.InOutSine)
            .SetDelay(0.05f);
        yield return new WaitForSeconds(0.1f);
        for (int i = ToKill.Count - 1; i >= 0; i--)
        {
            var TargetToken = ToKill[i];
            Raio.transform.DOMove(TargetToken.transform.position, 0.05f).SetEase(Ease.InOutSine).OnComplete(() =>
            {
                PoolManager.Pools["BoardItems"].Spawn("Smoke",
                    GameUtils.Translate(TargetToken.transform.position, 10, -20), Quaternion.identity);

                // Only tokens without a PresoPattern obstacle shrink on arrival; obstructed ones
                // stay at full size.
                if (TargetToken.PresoPattern == TabObstacle.None)
                {
                    TargetToken.transform.DOScale(new Vector3(0,0,1), 1.5f);
                }
            });
            yield return new WaitForSeconds(0.06f);
        }

        BackToStartPosition();
        foreach (var token in ToKill)
        {
            // Mata(1) is called on every target only after all bolt moves are queued. The bolt
            // goes back to the pool one second later.
            token.Mata(1);
        }

        yield return new WaitForSeconds(1f);
        PoolManager.Pools["BoardItems"].Despawn(Raio.transform);
        UsingPowerUp = false;
    }

    IEnumerator UseHammer()
    {
        UsingPowerUp = true;
        PowerUpSave.Tokens = 0;
        List<Token> ToKill = new List<Token>();
        ToKill.AddRange(LevelPowerUpBar.instance.TokensAfetados);


        // The hammer swings out by (200, 70) from where it was dropped, then hits each target in
        // turn. Each hit takes about 0.8 seconds.
        ItemSprite.transform.DOLocalMove(new Vector3(200f, 70f, 0), 0.3f).SetRelative();

        yield return new WaitForSeconds(0.3f);
        foreach (var tokenToKill in ToKill)
        {
            bool Repete = true;
            var OldPresoPattern = tokenToKill.PresoPattern;
            // A destroyed token ends the repeats, since nothing is left to hit.
            while (Repete && tokenToKill)
            {
                if (tokenToKill)
                {
                    ItemSpriteRect.DOLocalRotate(new Vector3(0, 0, 70f), 0.3f).SetEase(Ease.OutBounce);
                    ItemSpriteRect.transform.DOMove(
                        Board.board.BoardToInterfacePos(
                            GameUtils.Translate(tokenToKill.transform.position, 20, 30, 0)), 0.3f);

                    yield return new WaitForSeconds(0.3f);
                    // NaoPodeChecarQuebraAgora is reset before the break check. QuebraSeTiverAlgo
                    // is only called when the token's CheckPreso returns false.
                    tokenToKill.AnexadoEm.NaoPodeChecarQuebraAgora = 0;
                    if (!tokenToKill.AnexadoEm.Token.CheckPreso())
                    {
                        tokenToKill.AnexadoEm.QuebraSeTiverAlgo();
                    }

                    MasterAudio.PlaySound("sfx_hammer");
                    ItemSpriteRect.DOLocalRotate(Vector3.zero, 0.2f).SetDelay(0.1f).SetEase(Ease.OutSine);

                    yield return new WaitForSeconds(0.5f);
                    // The hammer hits again while the token is still attached and one of two
                    // things holds. Either it began with an obstacle other than None or Chain and
                    // still has one, or its type is Rock or at least Bigrock_01. A Chain or
                    // unobstructed token of another type gets exactly one hit.
                    Repete = tokenToKill.AnexadoEm != null
                             && ((OldPresoPattern != TabObstacle.None
                                  && OldPresoPattern != TabObstacle.Chain
                                  && tokenToKill.PresoPattern != TabObstacle.None)
                                 || tokenToKill.Info.TipoToken >= TipoToken.Bigrock_01
                                 || tokenToKill.Info.TipoToken == TipoToken.Rock);
                }
            }
        }


        yield return new WaitForSeconds(0.5f);
        BackToStartPosition();
        UsingPowerUp = false;
    }

    IEnumerator UseStake()
    {
        UsingPowerUp = true;
        PowerUpSave.Tokens = 0;
        List<Token> ToKill = new List<Token>();
        ToKill.AddRange(LevelPowerUpBar.instance.TokensAfetados);

        // ToKill[0] needs at least one target. Each target then takes 0.9 seconds, with the UI
        // blocked for that span and KillImp called when the downward stab lands.
        ItemSprite.transform.DOMove(GameUtils.Translate(ToKill[0].transform.position, 0, 100), 0.3f);

        yield return new WaitForSeconds(0.3f);
        foreach (var tokenToKill in ToKill)
        {
            ItemSpriteRect.DOLocalRotate(new Vector3(0, 0, -30f), 0.1f);
            ItemSpriteRect.DOMove(GameUtils.Translate(tokenToKill.transform.position, 0, 50), 0.25f).OnComplete(() =>
            {
                PoolManager.Pools["BoardItems"].Spawn("Blood", GameUtils.Translate(tokenToKill.transform.position, 10, 20), Quaternion.identity);
                MasterAudio.PlaySound("sfx_kill_imp");
                tokenToKill.KillImp();
            });
            ItemSpriteRect.transform.DOMove(GameUtils.Translate(tokenToKill.transform.position, 0, 100), 0.3f)
                .SetDelay(0.3f);
            Main.main.SetBlockedUITickCount(0.9f);
            yield return new WaitForSeconds(0.9f);
        }

        yield return new WaitForSeconds(0.5f);
        ItemSpriteRect.DOLocalRotate(Vector3.zero, 0.2f).SetEase(Ease.OutSine);
        BackToStartPosition();
        UsingPowerUp = false;
    }

    public IEnumerator UseWand()
    {
        UsingPowerUp = true;
        PowerUpSave.Tokens = 0;
        List<Token> ToKill = new List<Token>();
        ToKill.AddRange(LevelPowerUpBar.instance.TokensAfetados);


        ItemSprite.transform.DOLocalMove(new Vector3(200f, 70f, 0), 0.3f).SetRelative();
        ItemSprite.transform.DOLocalRotate(new Vector3(0, 0, -10f), 0.2f).SetLoops(2, LoopType.Yoyo).SetDelay(0.3f);

        // The block covers the 0.7 second wind-up. All particles then spawn in the same frame, one
        // per target.
        Main.main.SetBlockedUITickCount(0.7f);
        yield return new WaitForSeconds(0.7f);
        MasterAudio.PlaySound("sfx_use_wand");
        foreach (var tokenToKill in ToKill)
        {
            ItemSpriteRect.DOLocalRotate(new Vector3(0, 0, 30f), 0.1f).SetLoops(2, LoopType.Yoyo);
            // Each particle starts at the wand tip, offset (-24, 25) from the icon and converted
            // to board space, and is handed its target through WandParticle.Mata.
            PoolManager.Pools["BoardItems"].Spawn("WandParticle",
                Board.board.InterfaceToBoardPos(GameUtils.Translate(ItemSprite.transform.position, -24, 25)),
                Quaternion.identity).GetComponent<WandParticle>().Mata(tokenToKill);
        }

        Main.main.SetBlockedUITickCount(1f);

        yield return new WaitForSeconds(0.5f);
        BackToStartPosition();
        UsingPowerUp = false;
    }

    private void BackToStartPosition()
    {
        // Returns the icon to its original parent first, then tweens its world position back to
        // startPosition over half a second.
        ItemSpriteRect.SetParent(OldCanvas);
        ItemSpriteRect.transform.DOMove(startPosition, 0.5f).SetEase(Ease.InOutSine);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // While charging, hovering swaps the icon for the percent label. This is skipped during a
        // power-up's coroutine.
        if (fillValue < 1 && !UsingPowerUp)
        {
            PorcentFillLabel.DOFade(1, 1);
            ItemSprite.DOFade(0, 1);
        }

        // Help only opens for a ready slot that is not being dragged. It is placed 75 below the
        // slot when the slot's y is above -300, otherwise 85 above, at z -1, and it fades to 0.95
        // alpha.
        if (!Draging && LevelPowerUpBar.instance.Help.gameObject.activeSelf == false && ReadyForUse == true)
        {
            LevelPowerUpBar.instance.Help.gameObject.SetActive(true);
            LevelPowerUpBar.instance.Help.alpha = 0;
            LevelPowerUpBar.instance.Help.transform.position = this.transform.position.y > -300
                ? new Vector3(LevelPowerUpBar.instance.Help.transform.position.x, this.transform.position.y - 75, -1)
                : new Vector3(LevelPowerUpBar.instance.Help.transform.position.x, this.transform.position.y + 85, -1);
            DOTween.To(() => LevelPowerUpBar.instance.Help.alpha, x => LevelPowerUpBar.instance.Help.alpha = x, .95f,
                0.3f);
            switch (PowerUp)
            {
                case LevelPowerUps.Wand:
                    LevelPowerUpBar.instance.HelpDescription.text =
                        LocalizationManager.GetTranslation("help_wand_mouseover");
                    break;
                case LevelPowerUps.Whirlwind:
                    LevelPowerUpBar.instance.HelpDescription.text =
                        LocalizationManager.GetTranslation("help_whirlwind_mouseover");
                    break;
                case LevelPowerUps.Hammer:
                    LevelPowerUpBar.instance.HelpDescription.text =
                        LocalizationManager.GetTranslation("help_hammer_mouseover");
                    break;
                case LevelPowerUps.Lightning:
                    LevelPowerUpBar.instance.HelpDescription.text =
                        LocalizationManager.GetTranslation("help_lightning_mouseover");
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!UsingPowerUp)
        {
            // The fade back only runs if the label is actually visible, so an exit that had no
            // matching enter does nothing.
            if (PorcentFillLabel.color.a > 0)
            {
                PorcentFillLabel.DOFade(0, 1);
                ItemSprite.DOFade(1, 1);
            }
        }

        HideHelp();
    }

    private static void HideHelp()
    {
        // Called on pointer exit and on every drag frame. It does nothing if Help is already
        // hidden, and kills Help's tweens before hiding it.
        if (LevelPowerUpBar.instance.Help.gameObject.activeSelf)
        {
            LevelPowerUpBar.instance.Help.DOKill();
            LevelPowerUpBar.instance.Help.gameObject.SetActive(false);
        }
    }
}
