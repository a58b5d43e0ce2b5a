using UnityEngine;

/// <summary>
/// The game mode and difficulty dialogs (Main.formGameMode, Main.formDifficulty): the chosen value goes to
/// the active player; after the game mode the difficulty is asked.
/// </summary>
public class interfaceGameMode : MonoBehaviour
{
    public void SetGameMode(GameMode gameMode)
    {
        Main.main.Player.SaveData.GameMode = gameMode;
        Dialogs.CloseDialog(GetComponent<Dialog>());
        Dialogs.ShowDialog(Main.main.formDifficulty, 0f, ShowDialogEffect.Fade);
    }

    public void SetDifficulty(Difficulty difficulty)
    {
        Main.main.Player.SaveData.Difficulty = difficulty;
        Dialogs.CloseDialog(GetComponent<Dialog>());
    }
}
