/*
 * Runs the level-completed results screen. Enabling it resets the labels and starts DoTheMagic,
 * which grades stars by time or moves and updates the saved best stars, moves and time. It then
 * pops the stars, counts score, time and moves up over several frames, and fills
 * ObjectiveCompleted slots through CheckObjective with staggered delays. Turbo divides every wait
 * and speeds most counters. Holding any key raises it to 5 and fast-forwards the rest of the
 * sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;

public class formLevelCompleted : MonoBehaviour {

    public static formLevelCompleted instance;
    
    [Header("Config")]
    public GameObject btContinue;
    public RectTransform Star1;
    public RectTransform Star2;
    public RectTransform Star3;
    public TextMeshProUGUI labelScore;
    public TextMeshProUGUI labelTitle;
    public TextMeshProUGUI lbMovements;
    public TextMeshProUGUI lbRemainingMovements;
    public TextMeshProUGUI lbRemainingTime;
    public TextMeshProUGUI lbTime;

    [Header("Runtime")]
    public ObjectiveCompleted[] Objectives;

    public float ScoreAnim;

    private void Start() {
        Turbo = 1.4f;
    }

    private void OnEnable() {

        // Each showing starts at the normal pace, whatever key was held on the last one.
        Turbo = 1.4f;
        // The coroutine runs synchronously up to its first yield, so the star setup happens before
        // the label resets below. The instance is also assigned only after that first part has
        // run.
        StartCoroutine("DoTheMagic");

        instance = this;
        // The translated text is used as a format string with the current level number as its
        // argument.
        labelTitle.SetText(I2.Loc.LocalizationManager.GetTranslation("levelcompleted"), Main.main.Player.SaveData.Level);

        lbRemainingMovements.text = "0";
        lbRemainingTime.text = "00:00";
        lbMovements.text = "0";
        lbTime.text = "0:00";
    }

    public IEnumerator DoTheMagic() {

        // This is the saved record for the level just played; its stars, moves and time are
        // updated below.
        LevelInfo _LevelInfo = Main.main.Player.SaveData.LevelInfo(Main.main.Player.SaveData.Level);

        DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx-frame-show");

        // Lower is better, and thresholds are checked from three stars down. For example, with
        // Star3Time 60 and Star2Time 90, a completion time of 75 earns 2 stars.
        if (Main.main.Player.SaveData.GameMode == GameMode.gmTimed) {
            if (Board.board.Statistics.TimeOnLevelCompleted <= Board.board.Info.Star3Time)
                Board.board.Statistics.Stars = 3;
            else if (Board.board.Statistics.TimeOnLevelCompleted <= Board.board.Info.Star2Time)
                Board.board.Statistics.Stars = 2;
            else if (Board.board.Statistics.TimeOnLevelCompleted <= Board.board.Info.Star1Time)
                Board.board.Statistics.Stars = 1;
            else
                Board.board.Statistics.Stars = 0;
        } else {
            if (Board.board.Statistics.MovementsOnLevelCompleted <= Board.board.Info.Star3Moves)
                Board.board.Statistics.Stars = 3;
            else if (Board.board.Statistics.MovementsOnLevelCompleted <= Board.board.Info.Star2Moves)
                Board.board.Statistics.Stars = 2;
            else if (Board.board.Statistics.MovementsOnLevelCompleted <= Board.board.Info.Star1Moves)
                Board.board.Statistics.Stars = 1;
            else
                Board.board.Statistics.Stars = 0;
        }

        // Stars are only ever raised or re-set: with 2 saved, earning 3 stores 3, while earning 1
        // leaves the record unchanged.
        if (_LevelInfo.Stars <= Board.board.Statistics.Stars)
            _LevelInfo.SetStars(Board.board.Statistics.Stars, Main.main.Player.SaveData.Difficulty);

        // A stored value of 0 or less means there is no record yet. Otherwise the lower count is
        // kept; for example, stored 25 and now 20 stores 20.
        if (_LevelInfo.Movements <= 0 || _LevelInfo.Movements > Board.board.Statistics.MovementsOnLevelCompleted)
            _LevelInfo.Movements = Board.board.Statistics.MovementsOnLevelCompleted;

        if (_LevelInfo.Time <= 0 || _LevelInfo.Time > Board.board.Statistics.TimeOnLevelCompleted)
            _LevelInfo.Time = Board.board.Statistics.TimeOnLevelCompleted;

        // The remaining-moves box shows only in challenge mode and the remaining-time box only in
        // timed mode; any other mode hides both.
        lbRemainingMovements.transform.parent.gameObject.SetActive(Main.main.Player.SaveData.GameMode == GameMode.gmChallenge);
        lbRemainingTime.transform.parent.gameObject.SetActive(Main.main.Player.SaveData.GameMode == GameMode.gmTimed);

        // Continue stays invisible and unclickable until the counters and objective slots are
        // done.
        btContinue.GetComponent<CanvasGroup>().alpha = 0f;
        btContinue.GetComponent<UnityEngine.UI.Button>().interactable = false;

        Star1.gameObject.SetActive(false);
        Star2.gameObject.SetActive(false);
        Star3.gameObject.SetActive(false);

        // The star delays of 2, 3 and 4 seconds are tween delays and do not scale with Turbo.
        if (Board.board.Statistics.Stars >= 1)
            ShowStar(Star1, 2f, "1Star");

        if (Board.board.Statistics.Stars >= 2)
            ShowStar(Star2, 3f, "2Star");

        if (Board.board.Statistics.Stars >= 3)
            ShowStar(Star3, 4f, "3Star");

        lbRemainingMovements.transform.parent.gameObject.SetActive(Main.main.Player.SaveData.GameMode == GameMode.gmChallenge);
        

        // Turbo is read when the wait is created: about 1.43 s at 1.4, or 0.4 s at 5.
        yield return new WaitForSeconds(2f / Turbo);

        float ScoreAnim = 0f;
        // This counter does not use Turbo, so it always takes about one second. The clamp ends at
        // exactly 1, so the last frame shows the full score; for example, a score of 1000 at
        // progress 0.25 shows "250".
        while (ScoreAnim < 1f) {

            ScoreAnim = Mathf.Clamp(ScoreAnim + Time.deltaTime, 0f, 1f);
            labelScore.text = Mathf.RoundToInt(Board.board.Statistics.Score * ScoreAnim).ToString();

            DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx-results-number-increase");

            yield return null;
        }

        yield return new WaitForSeconds(.3f / Turbo);

        float LevelTime = 0f;
        while (LevelTime < 1f) {

            // At 1.4 this takes about 0.71 s. Turbo is read every frame, so a key press speeds up
            // a counter already running.
            LevelTime = Mathf.Clamp(LevelTime + (Time.deltaTime * Turbo), 0f, 1f);

            TimeSpan span = TimeSpan.FromSeconds(Board.board.Statistics.TimePlaying * LevelTime);
            // Shows minutes and zero-padded seconds: for example, 125 seconds shows "2:05".
            lbTime.text = String.Format("{0}:{1:D2}", span.Minutes, span.Seconds);

            DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx-results-number-increase");

            yield return null;
        }

        yield return new WaitForSeconds(.3f / Turbo);

        float Movements = 0f;
        while (Movements < 1f) {

            Movements = Mathf.Clamp(Movements + (Time.deltaTime * Turbo), 0f, 1f);

            // On the final frame the exact count is written instead of a rounded product.
            if (Movements < 1f)
                lbMovements.text = Mathf.RoundToInt(Board.board.Statistics.MovementsOnLevelCompleted * Movements).ToString();
            else
                lbMovements.text = Board.board.Statistics.MovementsOnLevelCompleted.ToString();

            DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx-results-number-increase");

            yield return null;
        }
                
        if (Main.main.Player.SaveData.GameMode == GameMode.gmChallenge) {
            Movements = 0f;
            while (Movements < 1f) {

                Movements = Mathf.Clamp(Movements + (Time.deltaTime * Turbo), 0f, 1f);

                if (Movements < 1f)
                    lbRemainingMovements.text = Mathf.RoundToInt(Board.board.Statistics.MovementsLeftOnLevelCompleted * Movements).ToString();
                else
                    lbRemainingMovements.text = Board.board.Statistics.MovementsLeftOnLevelCompleted.ToString();

                DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx-results-number-increase");

                yield return null;
            }
        }

        if (Main.main.Player.SaveData.GameMode == GameMode.gmTimed) {
            Movements = 0f;
            while (Movements < 1f) {

                Movements = Mathf.Clamp(Movements + (Time.deltaTime * Turbo), 0f, 1f);
                // As with moves, the final frame shows the exact remaining time rather than a
                // scaled value.
                lbRemainingTime.text = (Movements < 1f) ? GameUtils.SecondsToTimeTextWithOutLabels((int)(Board.board.Statistics.TimeLeftOnLevelCompleted * Movements)) : GameUtils.SecondsToTimeTextWithOutLabels(Board.board.Statistics.TimeLeftOnLevelCompleted);

                DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx-results-number-increase");

                yield return null;
            }
        }
        
        // This is the delay for the first slot; each shown objective adds 0.3/Turbo, giving about
        // 0.36, 0.57 and 0.79 s at 1.4.
        float Delay = (.5f / Turbo);

        int ObjectiveIndex = 0;

        // The order of these calls fixes the slot order, and only objectives with a quantity above
        // zero take a slot.
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Token1);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Token2);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Token3);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Token4);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Token5);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.GoldTile);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Metal);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Rock);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Chain);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Imp);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Gate);
        CheckObjective(ref ObjectiveIndex, ref Delay, Board.board.Objectives.Ice);

        // Continue becomes clickable here, while later slots may still be waiting on their delayed
        // tweens.
        btContinue.GetComponent<CanvasGroup>().DOFade(1f, .5f);
        btContinue.GetComponent<UnityEngine.UI.Button>().interactable = true;

        // For a level already marked completed, only the chest objective is listed, if there is
        // one; otherwise every board level item is checked.
        if (Main.main.Player.SaveData.LevelInfo(Main.main.Player.SaveData.Level).Completed) {
            if (LevelObjectives.instance.ChestObjective)
                CheckObjective(ref ObjectiveIndex, ref Delay, LevelObjectives.instance.ChestObjective.ObjectiveItem);               
        }else {
            foreach (BoardLevelItem _item in Board.board.LevelItems.Items)
                CheckObjective(ref ObjectiveIndex, ref Delay, _item);            
        }

        while (ObjectiveIndex < 4) {
            Objectives[ObjectiveIndex].Hide();
            ObjectiveIndex++;
        }

        DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx-levelcompleted-goals");

        // Waits for the last slot's delay plus 1.5/Turbo, and then the coroutine ends.
        yield return new WaitForSeconds(Delay + (1.5f / Turbo));
    }

    /// <summary>
    /// Activates the star at zero scale and bounces it in after the delay, playing the sound when
    /// the tween starts. When the bounce completes, the star's parent starts an endless yoyo squash
    /// and a relative 3-unit bob.
    /// </summary>
    private void ShowStar(RectTransform star, float _Delay, string SFX) {
        star.gameObject.SetActive(true);
        star.transform.localScale = Vector3.zero;
        star.DOScale(Vector3.one, .5f).SetEase(Ease.OutBounce).SetDelay(_Delay).OnStart(() => { DarkTonic.MasterAudio.MasterAudio.PlaySound(SFX); })
        .OnComplete(() => {
            star.transform.parent.DOScale(new Vector3(1f,.9f,1f), .5f).SetEase(Ease.InBack).SetLoops(-1, LoopType.Yoyo);
            star.transform.parent.DOLocalMoveY(3f, .5f, false).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetRelative();
        });
    }

    /// <summary>
    /// A closed chest is shown with the opened-chest sprite. The item name is passed so that
    /// ObjectiveCompleted can spawn the chest or bag coin bonus.
    /// </summary>
    private void CheckObjective(ref int ObjectiveIndex, ref float Delay, BoardLevelItem boardLevelItem) {
        if (boardLevelItem.Qtde > 0) {
                        
            Objectives[ObjectiveIndex].Show((boardLevelItem.Item == "chest_closed") ? Board.board.getTokenSprite("chest_opened") : Board.board.getTokenSprite(boardLevelItem.Item)
                , Delay
                , boardLevelItem.Qtde
                , 100
                ,boardLevelItem.Item);

            Delay += (.3f / Turbo);
            ObjectiveIndex++;
        }
    }

    /// <summary>
    /// No name is passed, so these objectives never trigger the coin bonus.
    /// </summary>
    private void CheckObjective(ref int ObjectiveIndex, ref float Delay, BoardObjective _objective) {
        if (_objective.Qtde > 0) {
            Objectives[ObjectiveIndex].Show(_objective.LevelObjective.ObjectiveSprite.sprite
                , Delay
                , _objective.Qtde
                , _objective.Gold());

            Delay += (.3f / Turbo);
            ObjectiveIndex++;
        }        
    }


    /// <summary>
    /// Pacing factor for every wait and counter on this screen; Start and OnEnable also set 1.4.
    /// </summary>
    public float Turbo = 1.4f;
    /// <summary>
    /// Turbo stays at 5 for the rest of this showing once any key is held, until OnEnable resets
    /// it.
    /// </summary>
    private void Update() {
        if (Input.anyKey)            
            Turbo = 5f;
    }
}
