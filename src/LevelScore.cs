/*
 * Drives the star-rating bar for a level each frame from the board's elapsed time or move count,
 * depending on the player's game mode. Update reads Board.board's thresholds and statistics and
 * writes the time or moves left for each star into the labels. It then computes FillAmount in
 * three segments and plays a one-time loss animation for each star as its threshold passes. The
 * DerrubouStar flags and the Animating flag carry state across frames, so each effect fires once
 * and only one height tween runs at a time. Pointer events fade the hint in and out, and
 * GenerateBonusPowerup sends the Bonus particle to a token.
 */
using System;
using DarkTonic.MasterAudio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelScore : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("UI")]
    public Image FillBar;
    public Image Halo;
    public RectTransform FillBarRectTransform;
    public CanvasGroup MovesHint;
    public CanvasGroup FillBarCanvasGroup;
    public TextMeshProUGUI Moves3Star;
    public TextMeshProUGUI Moves2Star;
    public TextMeshProUGUI Moves1Star;
    public RectTransform Star3Image;
    public RectTransform Star2Image;
    public RectTransform Star1Image;
    public ParticleSystem Bonus;




    [Header("Config")]
    public float Star3BarPos = 0.333f;
    public float Star2BarPos = 0.65f;

    /// <summary>
    /// Each is set once that star's loss animation has started. It is checked first, so the sound,
    /// jump and fade run once instead of on every frame the threshold stays passed.
    /// </summary>
    public bool DerrubouStar3;
    public bool DerrubouStar2;
    public bool DerrubouStar1;
    /// <summary>
    /// True while the bar height tween runs; Update starts no new tween until its OnComplete clears
    /// this.
    /// </summary>
    bool Animating;

    /// <summary>
    /// Limit minus moves used, recomputed each frame in moves mode; zero or less drops the last
    /// star.
    /// </summary>
    public int MovementsLeft;
    /// <summary>
    /// Time limit minus whole seconds played, recomputed each frame in timed mode; zero or less
    /// drops the last star.
    /// </summary>
    public int TimeLeft;

    [Header("Runtime")]
    float FillAmount = 1;

    /// <summary>
    /// Set by Awake, so the last instance to wake is the one other code reaches.
    /// </summary>
    public static LevelScore instance;

    public void Awake()
    {
        instance = this;
    }


    void Start()
    {
        FillBar.fillAmount = 472;
        // Starts the hint hidden; pointer enter fades it in.
        MovesHint.alpha = 0f;
    }

    void FixedUpdate()
    {

    }

    void Update()
    {
        if (Main.main.Player.SaveData.GameMode == GameMode.gmTimed)
        {
            // Each label gets that star's time threshold minus the whole seconds played, so the
            // value counts down and becomes negative once the threshold passes.
            Moves3Star.text = GameUtils.SecondsToTimeText(Board.board.Info.Star3Time - (int)Board.board.Statistics.TimePlaying);
            Moves2Star.text = GameUtils.SecondsToTimeText(Board.board.Info.Star2Time - (int)Board.board.Statistics.TimePlaying);
            Moves1Star.text = GameUtils.SecondsToTimeText(Board.board.Info.Star1Time - (int)Board.board.Statistics.TimePlaying);

        }
        else
        {
            // Moves left before each star is lost, taken from the live Movements count even after
            // the level ends.
            Moves3Star.SetText("{0}", Board.board.Info.Star3Moves - Board.board.Statistics.Movements);
            Moves2Star.SetText("{0}", Board.board.Info.Star2Moves - Board.board.Statistics.Movements);
            Moves1Star.SetText("{0}", Board.board.Info.Star1Moves - Board.board.Statistics.Movements);
        }        
        if (Main.main.Player.SaveData.GameMode == GameMode.gmTimed)
        {           
        

            int CurrentTime = 0;

            // Truncated to whole seconds, so the thresholds are compared once per second.
            CurrentTime = (int)Board.board.Statistics.TimePlaying;

            TimeLeft = Board.board.Info.TimeLimit - CurrentTime;
            if (CurrentTime <= Board.board.Info.Star3Time)
            {
                // At CurrentTime 0 this is the full 472, and it falls to Star3BarPos at Star3Time.
                // Star3Time of zero makes the divide produce infinity or NaN.
                FillAmount = 472 - ((472 - Star3BarPos) * ((float)CurrentTime / (float)Board.board.Info.Star3Time));
            }
            else if (CurrentTime <= Board.board.Info.Star2Time)
            {
                if (!DerrubouStar3)
                {
                    DerrubouStar3 = true;
                    MasterAudio.PlaySound("sfx_starlost");
                    // Jumps the star relative to where it is: a random x offset from -100 to 99,
                    // 300 down and 150 high, over 3 seconds, then hides it. The parent fade waits
                    // 1.5 seconds and lasts 1.5 seconds, so both finish together.
                    Star3Image.DOLocalJump(new Vector3(UnityEngine.Random.Range(-100, 100), -300, 0), 150f, 1, 3f, false).SetRelative().OnComplete(() => Star3Image.gameObject.SetActive(false) );
                    Star3Image.transform.parent.GetComponent<CanvasGroup>().DOFade(0f, 1.5f).SetDelay(1.5f);
                    Moves3Star.gameObject.SetActive(false);
                }
                // Divisor is Star3Time minus Star2Time, normally negative, so the term falls from
                // Star3BarPos to Star2BarPos as time passes. Equal thresholds divide by zero.
                FillAmount = Star3BarPos + ((Star3BarPos - Star2BarPos) * ((float)(CurrentTime - Board.board.Info.Star3Time) / (float)(Board.board.Info.Star3Time - Board.board.Info.Star2Time)));
            }
            else
            {

                if (!DerrubouStar2)
                {
                    DerrubouStar2 = true;
                    MasterAudio.PlaySound("sfx_starlost");
                    Star2Image.DOLocalJump(new Vector3(UnityEngine.Random.Range(-100, 100), -300, 0), 150f, 1, 3f, false).SetRelative().OnComplete(() => Star2Image.gameObject.SetActive(false));
                    Star2Image.transform.parent.GetComponent<CanvasGroup>().DOFade(0f, 1.5f).SetDelay(1.5f);
                    Moves2Star.gameObject.SetActive(false);
                }

                // Between Star2Time and the limit the bar uses the last segment; beyond the limit
                // it sits at zero and the halo fades.
                if (CurrentTime <= Board.board.Info.TimeLimit)
                {
                    FillAmount = Star2BarPos - (122f + ((Star2BarPos - 122f) * (((float)(CurrentTime - Board.board.Info.Star2Time) / (float)(Board.board.Info.TimeLimit - Board.board.Info.Star2Time - 1)))));
                }
                else
                {
                    FillAmount = 0f;
                    Halo.DOFade(0, 0.5f);
                }
            }

            // The last star is lost once no time remains, whichever segment the fill is in.
            if (TimeLeft <= 0 && !DerrubouStar1)
            {
                DerrubouStar1 = true;
                Star1Image.DOLocalJump(new Vector3(UnityEngine.Random.Range(-100, 100), -300, 0), 150f, 1, 3f, false).SetRelative().OnComplete(() => Star1Image.gameObject.SetActive(false));
                Star1Image.transform.parent.GetComponent<CanvasGroup>().DOFade(0f, 1.5f).SetDelay(1.5f);
                Moves1Star.gameObject.SetActive(false);
                MasterAudio.PlaySound("sfx_starlost");
            }
            
        }    else    
        {
            int CurrentLevelMoves = 0;

            // After play ends, the count frozen at level completion is used, so the bar and
            // MovementsLeft stop changing.
            if (Board.board.Status == BoardStatus.bsPlaying)
            {
                CurrentLevelMoves = Board.board.Statistics.Movements;
            }
            else
            {
                CurrentLevelMoves = Board.board.Statistics.MovementsOnLevelCompleted;
            }

            MovementsLeft = Board.board.Info.MovementsLimit - CurrentLevelMoves;
            if (CurrentLevelMoves <= Board.board.Info.Star3Moves)
            {
                // Worked case: with Star3Moves 20 and 10 moves used, this gives 472 - (471.667 *
                // 0.5), about 236.2, so the bar height target is about 354.2.
                FillAmount = 472 - ((472 - Star3BarPos) * ((float)CurrentLevelMoves / (float)Board.board.Info.Star3Moves));
            }
            else if (CurrentLevelMoves <= Board.board.Info.Star2Moves)
            {
                if (!DerrubouStar3)
                {
                    DerrubouStar3 = true;
                    MasterAudio.PlaySound("sfx_starlost");
                    // Same one-time loss sequence as in timed mode, triggered by moves instead of
                    // seconds.
                    Star3Image.DOLocalJump(new Vector3(UnityEngine.Random.Range(-100, 100), -300, 0), 150f, 1, 3f, false).SetRelative().OnComplete(() => Star3Image.gameObject.SetActive(false));
                    Star3Image.transform.parent.GetComponent<CanvasGroup>().DOFade(0f, 1.5f).SetDelay(1.5f);
                    Moves3Star.gameObject.SetActive(false);
                }
                FillAmount = Star3BarPos + ((Star3BarPos - Star2BarPos) * ((float)(CurrentLevelMoves - Board.board.Info.Star3Moves) / (float)(Board.board.Info.Star3Moves - Board.board.Info.Star2Moves)));
            }
            else
            {

                if (!DerrubouStar2)
                {
                    DerrubouStar2 = true;
                    MasterAudio.PlaySound("sfx_starlost");
                    Star2Image.DOLocalJump(new Vector3(UnityEngine.Random.Range(-100, 100), -300, 0), 150f, 1, 3f, false).SetRelative().OnComplete(() => Star2Image.gameObject.SetActive(false));
                    Star2Image.transform.parent.GetComponent<CanvasGroup>().DOFade(0f, 1.5f).SetDelay(1.5f);
                    Moves2Star.gameObject.SetActive(false);
                }

                if (CurrentLevelMoves <= Board.board.Info.MovementsLimit)
                {
                    FillAmount = Star2BarPos - (122f + ((Star2BarPos - 122f) * (((float)(CurrentLevelMoves - Board.board.Info.Star2Moves) / (float)(Board.board.Info.MovementsLimit - Board.board.Info.Star2Moves - 1)))));
                }
                else
                {
                    FillAmount = 0f;
                    Halo.DOFade(0, 0.5f);
                }
            }

            // MovementsLeft goes negative when moves exceed the limit; the <= 0 test still fires
            // the loss only once.
            if (MovementsLeft <= 0 && !DerrubouStar1)
            {
                DerrubouStar1 = true;
                Star1Image.DOLocalJump(new Vector3(UnityEngine.Random.Range(-100, 100), -300, 0), 150f, 1, 3f, false).SetRelative().OnComplete(() => Star1Image.gameObject.SetActive(false));
                Star1Image.transform.parent.GetComponent<CanvasGroup>().DOFade(0f, 1.5f).SetDelay(1.5f);
                Moves1Star.gameObject.SetActive(false);
                MasterAudio.PlaySound("sfx_starlost");
            }
            
        }
            // Clamps so the height target never drops below the 118 base.
            if (FillAmount < 0)
            {
                FillAmount = 0;
            }
            // A tween starts only when none is running and the height differs from the target. A
            // change made during a tween is picked up on the first frame after it completes,
            // because this comparison repeats every frame.
            if (Animating == false && FillBarRectTransform.sizeDelta.y != FillAmount + 118)
            {
                // While extra moves or extra time have been bought, the bar is not animated, so
                // its height stays where it was.
                if (!Board.board.Statistics.BoughtExtraMoves && !Board.board.Statistics.BoughtExtraTime)
                {
                    Animating = true;
                    // Tweens sizeDelta to width 54 and the target height over 0.5 seconds;
                    // OnComplete clears Animating.
                    DOTween.To(() => FillBarRectTransform.sizeDelta, x => FillBarRectTransform.sizeDelta = x, new Vector2(54, FillAmount + 118), 0.5f).SetEase(Ease.InOutSine).OnComplete(delegate { Animating = false; });
                }
            }
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        ShowHint();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        HideHint();
    }

    public void ShowHint()
    {
        // Fades the hint in and dims the bar to half over one second; HideHint reverses both.
        MovesHint.DOFade(1f, 1f);

        FillBarCanvasGroup.DOFade(0.5f, 1f); 
    }

    public void HideHint()
    {
        MovesHint.DOFade(0f, 1f);

        FillBarCanvasGroup.DOFade(1f, 1f);
    }

    public void GenerateBonusPowerup()
    {
        MasterAudio.PlaySound("sfx-levelcompleted-goals");
        MasterAudio.PlaySound("sfx_magic");
        // The particle object is disabled while it moves to the fixed local start point, then
        // enabled there.
        Bonus.transform.gameObject.SetActive(false);
        Bonus.transform.localPosition = new Vector3(-473, 200, -10);
        Bonus.transform.gameObject.SetActive(true);

        Token Token = Board.board.RandomToken();

        // SetSpeedBased makes 300 a speed in units per second, so flight time depends on distance;
        // on arrival the target token is checked.
        Bonus.transform.DOMove(Token.transform.position, 300f).SetEase(Ease.InOutSine).SetSpeedBased().OnComplete(delegate { BonusMataOuVaiParaoProximo(Token); });

    }

    /// <summary>
    /// Finishes the bonus flight. A token that is active and passes PodeCombinar gets SpawnAoMorrer
    /// set to "PowerUp01", then Mata is called on it. Otherwise the particle moves in one second to
    /// a Token.RandomToken() pick, and this runs again on arrival until a token passes.
    /// </summary>
    void BonusMataOuVaiParaoProximo(Token token)
    {
        if (token.isActiveAndEnabled && token.PodeCombinar())
        {
            token.SpawnAoMorrer = "PowerUp01";
            token.Mata(1f, true, true);
        }
        else
        {
            token = Token.RandomToken();
            Bonus.transform.DOMove(token.transform.position, 1).OnComplete(delegate { BonusMataOuVaiParaoProximo(token); });
        }
    }
}
