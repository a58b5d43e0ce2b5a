/*
 * Lays out the objective rows and recounts how many are active on every physics step. It writes
 * that count into the board info. It also asks the editor to refresh objectives whenever the
 * dialog is enabled.
 */
using UnityEngine;

public class EditorLevelObjectives : MonoBehaviour
{
    public GameObject[] Objectives;

    private void Start()
    {
    }

    private void Update()
    {
    }

    private void FixedUpdate()
    {
        int x = -40;
        int y = -50;

        Board.board.Info.TotalObjectivesNoLevelItem = 0;

        // Rows hidden by zero scale are neither counted nor positioned. Shown rows are stacked 34
        // units apart, starting at y -50.
        foreach (GameObject objective in Objectives)
            if (objective.transform.localScale != Vector3.zero)
            {
                if (objective.GetComponent<EditorBoardObjective>().Objective.Qtde > 0)
                    Board.board.Info.TotalObjectivesNoLevelItem++;

                objective.GetComponent<RectTransform>().anchoredPosition = new Vector3(x, y);
                y                                                         -= 34;
            }
    }

    private void OnEnable()
    {
        if (BoardEditor.instance)
            BoardEditor.instance.UpdateBoardObjectives();
    }

    public void Close()
    {
        Dialogs.CloseDialog(GetComponent<Dialog>());
    }
}
