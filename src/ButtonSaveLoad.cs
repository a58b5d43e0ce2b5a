/*
 * Closes the topmost modal dialog, then loads or saves the board level numbered by this
 * GameObject's name, with Expert passed along as the level's expert flag.
 */
using UnityEngine;
using GameEditor;

public class ButtonSaveLoad : MonoBehaviour
{
    public bool Expert;

    public void LoadLevel()
    {
        if (Dialogs.Modals.Count > 0)
            Dialogs.CloseDialog(Dialogs.Modals[Dialogs.Modals.Count - 1]);

        BoardSaveLoad.Load(int.Parse(name), Expert);
    }

    public void SaveOk()
    {
        if (Dialogs.Modals.Count > 0)
            Dialogs.CloseDialog(Dialogs.Modals[Dialogs.Modals.Count - 1]);

        // int.Parse throws if the GameObject's name is not an integer, after the dialog has
        // already closed.
        Board.board.Info.Level = int.Parse(name);
        Board.board.Info.Expert = Expert;
        BoardEditor.instance.SaveOk();
    }
}
