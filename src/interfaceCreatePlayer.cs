/*
 * Drives the new-player dialog. NewPlayerOk rejects an empty or existing name, then adds the
 * player and makes it active. It then swaps the players dialog for the game-mode dialog and saves.
 * OnEnable clears the field and focuses it twice; Update keeps pulling the panel back to local y
 * 0.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;

public class interfaceCreatePlayer : MonoBehaviour {

    public UnityEngine.UI.Button btCancel;
    public TMP_InputField edName;

    public int PosYMobile;
    public bool PosicaoMobile;

    public void NewPlayerOk() {

        // Only an exactly empty string is rejected here.
        if (edName.text == "") {
            MainMenu.instance.formError.Show(I2.Loc.LocalizationManager.GetTranslation("playernameblank"));
            return;
        }

        if (Main.main.SaveData.TemPlayer(edName.text)) {
            MainMenu.instance.formError.Show(string.Format(I2.Loc.LocalizationManager.GetTranslation("alreadyexists"), edName.text));
            return;
        }

        Main.main.SaveData.playerList.Add(new Player(edName.text));

        // The new player was appended, so it sits at the last index.
        Main.main.SaveData.ActivePlayerIndex = Main.main.SaveData.playerList.Count - 1;

        // The players form is removed from the modal list and deactivated directly. After that,
        // this dialog closes, the game-mode dialog opens and the data is saved.
        Dialogs.Modals.Remove(MainMenu.instance.formPlayers.GetComponent<Dialog>());
        MainMenu.instance.formPlayers.gameObject.SetActive(false);
        Dialogs.CloseDialog(this.GetComponent<Dialog>());
        Dialogs.ShowDialog(Main.main.formGameMode, 0f, ShowDialogEffect.Fade);
        Main.main.Save();
    }

    private void OnEnable() {

        // With no players yet, cancel is disabled, so a first player must be created.
        btCancel.interactable = Main.main.SaveData.playerList.Count > 0;

        edName.text = "";
        ShowKeyboard();
        // Focus is requested again after 0.2 s, through Invoke by method name.
        base.Invoke("ShowKeyboard", .2f);
    }

    public void ShowKeyboard() {

        edName.Select();
        edName.ActivateInputField();
    }

    public void CloseNewPlayer() {
        Dialogs.CloseDialog(this.GetComponent<Dialog>());
    }

    public void Update() {

        PosicaoMobile = false;

        // A new half-second tween toward local y 0 starts every frame.
        this.transform.DOLocalMoveY(0f, .5f);
    }
}
