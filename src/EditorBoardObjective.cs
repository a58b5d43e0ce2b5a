/*
 * Drives one row of the editor's objective panel. On every physics step it rebinds Objective to
 * the matching entry of the editor board's objectives, selected by ObjectiveType, and refreshes
 * the "x N" label. Token objectives also show their sprite and are hidden by zero scale when no
 * sprite is set. Obstacle objectives are capped at the number of that obstacle on Board.board.
 * Plus and Minus buttons change the bound objective directly, and the next FixedUpdate shows and
 * caps the result.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EditorBoardObjective : MonoBehaviour
{
    public BoardObjective Objective;
    
    public BoardObjectiveType ObjectiveType;
    public TextMeshProUGUI label;

    private void Start()
    {
    }

    private void Update()
    {
    }


    private void FixedUpdate()
    {
        // Objective is rebound on every step, so the row always edits the objective currently on
        // the editor's board, even after a level load replaces it.
        switch (ObjectiveType)
        {
            case BoardObjectiveType.Gate:
                Objective            = BoardEditor.instance.Board.Objectives.Gate;
                label.text           = "x " + Objective.Qtde;
                break;
            case BoardObjectiveType.Chain:
                Objective            = BoardEditor.instance.Board.Objectives.Chain;
                label.text           = "x " + Objective.Qtde;
                break;
            case BoardObjectiveType.Rock:
                Objective            = BoardEditor.instance.Board.Objectives.Rock;
                label.text           = "x " + Objective.Qtde;
                break;
            case BoardObjectiveType.Imp:
                Objective            = BoardEditor.instance.Board.Objectives.Imp;
                label.text           = "x " + Objective.Qtde;
                break;
            case BoardObjectiveType.Metal:
                Objective            = BoardEditor.instance.Board.Objectives.Metal;
                label.text           = "x " + Objective.Qtde;
                break;
            case BoardObjectiveType.Ice:
                Objective            = BoardEditor.instance.Board.Objectives.Ice;
                label.text           = "x " + Objective.Qtde;
                break;
            case BoardObjectiveType.GoldenTile:
                Objective            = BoardEditor.instance.Board.Objectives.GoldTile;
                label.text           = "x " + Objective.Qtde;
                break;
            case BoardObjectiveType.Token1:
                Objective            = BoardEditor.instance.Board.Objectives.Token1;
                // An unused token slot shows no count.
                label.text           = Objective.Qtde > 0 ? "x " + Objective.Qtde : "";
                // Zero scale both hides an unset token slot and tells EditorLevelObjectives to
                // skip it when laying out and counting.
                transform.localScale = Objective.spriteId != "" ? new Vector3(0.3f, 0.3f, 0.3f) : Vector3.zero;
                GetComponent<Image>().sprite = Objective.GetSprite();
                break;
            case BoardObjectiveType.Token2:
                Objective            = BoardEditor.instance.Board.Objectives.Token2;
                label.text           = Objective.Qtde > 0 ? "x " + Objective.Qtde : "";
                transform.localScale = Objective.spriteId != "" ? new Vector3(0.3f, 0.3f, 0.3f) : Vector3.zero;
                GetComponent<Image>().sprite = Objective.GetSprite();
                break;
            case BoardObjectiveType.Token3:
                Objective            = BoardEditor.instance.Board.Objectives.Token3;
                label.text           = Objective.Qtde > 0 ? "x " + Objective.Qtde : "";
                transform.localScale = Objective.spriteId != "" ? new Vector3(0.3f, 0.3f, 0.3f) : Vector3.zero;
                GetComponent<Image>().sprite = Objective.GetSprite();
                break;
            case BoardObjectiveType.Token4:
                Objective            = BoardEditor.instance.Board.Objectives.Token4;
                label.text           = Objective.Qtde > 0 ? "x " + Objective.Qtde : "";
                transform.localScale = Objective.spriteId != "" ? new Vector3(0.3f, 0.3f, 0.3f) : Vector3.zero;
                GetComponent<Image>().sprite = Objective.GetSprite();
                break;
            case BoardObjectiveType.Token5:
                Objective            = BoardEditor.instance.Board.Objectives.Token5;
                label.text           = Objective.Qtde > 0 ? "x " + Objective.Qtde : "";
                transform.localScale = Objective.spriteId != "" ? new Vector3(0.3f, 0.3f, 0.3f) : Vector3.zero;
                GetComponent<Image>().sprite = Objective.GetSprite();
                break;
        }

        // Token objectives keep this starting value, so they are never capped. Only the obstacle
        // types below get a board total.
        int totalFromBoard = Objective.Qtde;

        switch (ObjectiveType)
        {
            case BoardObjectiveType.Gate:
                totalFromBoard = Board.board.Info.TotalGate;
                break;
            case BoardObjectiveType.Chain:
                totalFromBoard = Board.board.Info.TotalChain;
                break;
            case BoardObjectiveType.Rock:
                totalFromBoard = Board.board.Info.TotalRock;
                break;
            case BoardObjectiveType.Imp:
                totalFromBoard = Board.board.Info.TotalImp;
                break;
            case BoardObjectiveType.Metal:
                totalFromBoard = Board.board.Info.TotalMetal;
                break;
            case BoardObjectiveType.Ice:
                totalFromBoard = Board.board.Info.TotalIce;
                break;
            case BoardObjectiveType.GoldenTile:
                totalFromBoard = Board.board.Info.TotalGold;
                break;     
        }

        // An objective cannot ask for more than the board holds. With TotalIce 4 and Qtde 6, Qtde
        // becomes 4.
        if (Objective.Qtde > totalFromBoard)
            Objective.Qtde = totalFromBoard;
    }

    public void Plus()
    {
        // Left Alt is checked first, so Alt+Shift adds 100. Obstacle types are capped on the next
        // FixedUpdate.
        Objective.Qtde += Input.GetKey(KeyCode.LeftAlt) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : 1;
    }

    public void Minus()
    {
        Objective.Qtde -= Input.GetKey(KeyCode.LeftAlt) ? 100 : Input.GetKey(KeyCode.LeftShift) ? 10 : 1;
        // Objectives never go below zero. A press of 10 at Qtde 3 gives 0.
        if (Objective.Qtde < 0)
            Objective.Qtde = 0;
    }
}
