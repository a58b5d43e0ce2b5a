/*
 * Shows a floating score number at a position and adds the same amount to the player's saved score
 * and to the board's statistics. Spawn takes a pooled prefab, calls Animate for the tweens, then
 * sets the sorting order, the multiplier label and the layers. Animate ends with Some, which
 * despawns the object after its 2-second drift.
 */
using DG.Tweening;
using PathologicalGames;
using TMPro;
using UnityEngine;

public class ScoreEffect : MonoBehaviour
{
    public TextMeshPro label;
    public TextMeshPro labelMultiplier;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Restores the label's full alpha, which the previous use faded to zero.
    /// </summary>
    public void OnSpawned()
    {
        label.color = new Color(label.color.r, label.color.g, label.color.b, 1);
    }

    public static void Spawn(float _score, Vector3 _position, float Multiplier = 1, bool NoBoard = true)
    {
        ScoreEffect Effect = PoolManager.Pools["BoardItems"].Spawn("prefab_score", _position, Quaternion.identity).GetComponent<ScoreEffect>();

        // The label shows the same truncated product that is added as points, so 10.7 at x1.5
        // shows "+16" and adds 16.
        Effect.Animate(_score, Multiplier);
        Effect.label.gameObject.GetComponent<Renderer>().sortingOrder = 10;

        Main.main.Player.SaveData.Score += (int)(_score * Multiplier);
        Board.board.Statistics.Score += (int)(_score * Multiplier);

        // With Multiplier 2 this reads "x 2"; the label is shown only when the multiplier is above
        // 1.
        Effect.labelMultiplier.text = "x " + Multiplier;
        Effect.labelMultiplier.gameObject.GetComponent<Renderer>().sortingOrder = 10;
        Effect.labelMultiplier.gameObject.SetActive(Multiplier > 1);

        // NoBoard true puts the object and all its RectTransform children on the Board layer;
        // false puts them on UIGlobal.
        Effect.gameObject.layer = NoBoard ? LayerMask.NameToLayer("Board") : LayerMask.NameToLayer("UIGlobal");

        foreach (RectTransform rt in Effect.gameObject.GetComponentsInChildren<RectTransform>())
        {
            rt.gameObject.layer = NoBoard ? LayerMask.NameToLayer("Board") : LayerMask.NameToLayer("UIGlobal");
        }
    }

    void Animate(float score, float BonusMultiplier)
    {
        label.text = "+" + (int)(score * BonusMultiplier); 
        label.transform.localScale = new Vector3(0, 0, 1);

        label.color = new Color(label.color.r, label.color.g, label.color.b, 1);

        if (BonusMultiplier > 1)
        {
            labelMultiplier.color = new Color(labelMultiplier.color.r, labelMultiplier.color.g, labelMultiplier.color.b, 1);
            DOTween.ToAlpha(() => labelMultiplier.color, x => labelMultiplier.color = x, 0, 0.8f).SetDelay(0.7f);
        }

        transform.DOLocalMoveY(-50, 2f).SetRelative().OnComplete(() => Some());
        label.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).SetDelay(0.1f);
        // The label fades between 0.7 and 1.5 seconds, so it is invisible before the 2-second move
        // ends and the object despawns.
        DOTween.ToAlpha(() => label.color, x => label.color = x, 0, 0.8f).SetDelay(0.7f);
    }

    void Some()
    {
        PoolManager.Pools["BoardItems"].Despawn(this.transform);
    }
}
