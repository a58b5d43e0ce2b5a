/*
 * Runs a level scene. On Start it loads the saved level at the player's difficulty onto the shared
 * board, starts play, builds the objective panel through LevelObjectives and marks the level as
 * played. With cheats enabled, keys in Update skip the board or toggle the debug button and
 * version label. BackToEditor either returns to the editor scene or completes the level: it
 * records completion, advances and unlocks the next level, saves and loads the map.
 */
using System.Timers;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Level : MonoBehaviour
{
    public GameObject btBackToEditor;

	private void Start()
	{
		// The back-to-editor button is shown only when the level was launched from the board
		// editor.
		btBackToEditor.gameObject.SetActive(BoardEditor.Running);

		// The second argument is true only for Expert difficulty.
		BoardSaveLoad.Load(Main.main.Player.SaveData.Level, Main.main.Player.SaveData.Difficulty == Difficulty.Expert);
		Board.board.BoardCamera.enabled = false;
		Board.board.StartBoard();
		Board.board.StartGame();

		// The panel is built after the board and its objectives have started, because
		// UpdateObjectives reads each objective's Qtde to choose which entries to create.
		Board.board.Objectives.Start();
		LevelObjectives.instance.UpdateObjectives();

		Main.main.Player.SaveData.LevelInfo(Main.main.Player.SaveData.Level).SetPlayed(Main.main.Player.SaveData.Difficulty);
		Main.main.FadeOutBlack(null);
	}

	public void OnDisable()
	{
	}

    private void Update()
    {
		if (Main.main.IsCheatEnabled())
		{
			if (Input.GetKeyDown("n"))
			{
				Board.board.Skip();
			}

			if (Input.GetKeyDown("d"))
			{
				btBackToEditor.gameObject.SetActive(!btBackToEditor.gameObject.activeSelf);
				// The build-version label follows the button's new visibility.
				Main.main.BuildVersion.gameObject.SetActive(btBackToEditor.activeSelf);
			}
		}
	}

    public void BackToEditor()
    {
		if (BoardEditor.Running)
		{
			LoadingScreen.LoadLevel("editor");
		}
		else
		{
			Main.main.Player.SaveData.LevelInfo(Main.main.Player.SaveData.Level).SetCompleted(Main.main.Player.SaveData.Difficulty);
			// Example: finishing level 7 with UnlockedLevel 7 sets Level to 8 and raises
			// UnlockedLevel to 8. Replaying level 3 with UnlockedLevel 9 leaves it at 9.
			Main.main.Player.SaveData.Level = Main.main.Player.SaveData.Level + 1;

			if (Main.main.Player.SaveData.Level > Main.main.Player.SaveData.UnlockedLevel)
			{
				Main.main.Player.SaveData.UnlockedLevel = Main.main.Player.SaveData.Level;
				
			}

			Main.main.Save();

			// Passing level 100 sets the Ending flag once and saves it. Both branches then load
			// the map scene.
			if (Main.main.Player.SaveData.Level > 100 && Main.main.Player.SaveData.Ending == false)
			{
				Main.main.Player.SaveData.Ending = true;
				Main.main.Save();
				LoadingScreen.LoadLevel("map");
			}
			else
			{
				Main.main.Save();
				LoadingScreen.LoadLevel("map");
			}
		}
	}
}
