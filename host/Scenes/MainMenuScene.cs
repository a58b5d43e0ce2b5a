// The main menu scene: MainMenu with its buttons and dialogs (create player, error, players list, delete player).
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public static partial class Scenes
{
    static void MainMenuScene()
    {
        // The root canvas for the menu. Every button below is looked up by its object name when
        // clicked.
        var canvas = Build.Add<Canvas>("Canvas").transform;
        var menu = Build.Add<MainMenu>("MainMenu", canvas);
        // The local Button helper returns the RectTransform that MainMenu's fields hold.
        menu.btExtras = Button("btExtras", canvas, menu.Extras);
        menu.btBuy = Button("btBuy", canvas, menu.BuyNow);
        menu.btLevelEditor = Button("btLevelEditor", canvas, menu.LevelEditor).gameObject;
        // Only btExtras and btBuy get a CanvasGroup.
        foreach (var rt in new[] { menu.btExtras, menu.btBuy }) rt.gameObject.AddComponent<CanvasGroup>();

        var create = Build.Dialog("formCreatePlayer", canvas);
        var createPlayer = create.gameObject.AddComponent<interfaceCreatePlayer>();
        // edName is a TMP_InputField field, so "type interfaceCreatePlayer.edName Sam" fills it
        // through SetControl.
        createPlayer.edName = Build.Add<TMP_InputField>("edName", create.transform);
        createPlayer.btCancel = Build.Button("btCancel", create.transform, createPlayer.CloseNewPlayer);
        // Cancel serves as both the cancel button and the dialog's escape button.
        create.EscapeButton = createPlayer.btCancel;
        create.OkButton = Build.Button("btOk", create.transform, createPlayer.NewPlayerOk);
        menu.formCreatePlayer = create;

        var error = Build.Dialog("formError", canvas);
        menu.formError = error.gameObject.AddComponent<formError>();
        menu.formError.labelText = Build.Add<TextMeshProUGUI>("labelText", error.transform);
        error.OkButton = Build.Button("btOk", error.transform, menu.formError.CloseError);

        var players = Build.Dialog("formPlayers", canvas);
        var list = players.gameObject.AddComponent<MainMenu_Players>();
        // MainMenu keeps the players dialog only as a RectTransform. MainMenuMore gets the list
        // back with GetComponent.
        menu.formPlayers = (RectTransform)players.transform;
        list.Background = Build.Obj("Background", players.transform);
        list.ToggleGroup = list.Background.AddComponent<ToggleGroup>();
        // Creates five slots, Player1 to Player5, in one ToggleGroup. Each has a ButtonLabel text,
        // and PlayersList order is slot order.
        for (int i = 1; i <= 5; i++)
        {
            var slot = Build.Toggle("Player" + i, list.Background.transform);
            slot.group = list.ToggleGroup;
            Build.Add<TextMeshProUGUI>("ButtonLabel", slot.transform);
            list.PlayersList.Add(slot);
        }
        CrossBanner();
        // Must run after the players list and the create dialog exist, since it wires both.
        MainMenuMore(menu, canvas);
    }

    static void RegisterMainMenu()
    {
        // Adds the buttons listing to Show's output.
        Host.ShowHooks.Add(ShowButtons);
        Host.ShowHooks.Add(ShowOptions);
    }

    // The menu's other buttons, the players dialog's controls and its delete confirmation, the character picker.
    static void MainMenuMore(MainMenu menu, Transform canvas)
    {
        Button("btPlay", canvas, menu.Play);
        Button("btOptions", canvas, menu.Options);
        Button("btChangePlayer", canvas, menu.ChangePlayer);
        menu.btUnlockNow = Button("btUnlockNow", canvas, menu.UnlockNow);
        menu.btMoreGames = Button("btMoreGames", canvas, menu.MoreGames);
        menu.btQuit = Button("btQuit", canvas, menu.Quit);

        var list = menu.formPlayers.GetComponent<MainMenu_Players>();
        for (int i = 0; i < list.PlayersList.Count; i++)
        {
            int index = i;
            list.PlayersList[i].onValueChanged.AddListener(on => list.SetSelectedIndex(index));
        }
        list.btNew = Build.Button("btNew", menu.formPlayers, list.New);
        list.btDelete = Build.Button("btDelete", menu.formPlayers, list.Delete);
        var playersDialog = menu.formPlayers.GetComponent<Dialog>();
        // OK and close live under the players dialog as btPlayersOk and btPlayersClose.
        playersDialog.OkButton = Build.Button("btPlayersOk", menu.formPlayers, list.Ok);
        playersDialog.EscapeButton = Build.Button("btPlayersClose", menu.formPlayers, playersDialog.CloseDialog);
        list.dialogDeletePlayer = Build.Dialog("dialogDeletePlayer", canvas);
        list.deleteplayertext = Build.Add<TextMeshProUGUI>("deleteplayertext", list.dialogDeletePlayer.transform);
        // In the delete confirmation, btYes deletes and btNo closes it as the escape button.
        list.dialogDeletePlayer.OkButton = Build.Button("btYes", list.dialogDeletePlayer.transform, list.DeletePlayerOk);
        list.dialogDeletePlayer.EscapeButton = Build.Button("btNo", list.dialogDeletePlayer.transform, list.dialogDeletePlayer.CloseDialog);

        // The character picker sits inside the create-player dialog, so Click reaches btPrior and
        // btNext while that dialog is topmost.
        var picker = Build.Add<SelectPlayer>("SelectPlayer", menu.formCreatePlayer.transform);
        picker.labelName = Build.Add<TextMeshProUGUI>("labelName", picker.transform);
        Button("btPrior", picker.transform, picker.Prior);
        Button("btNext", picker.transform, picker.Next);
    }

    // The buttons and toggles on screen, by name: (off) when they can't be pressed, (on) for a toggle that is on.
    static void ShowButtons()
    {
        var scene = SceneManager.GetActiveScene().name;
        // Prints only in the "mainmenu" and "paywall" scenes.
        if (scene != "mainmenu" && scene != "paywall") return;
        // Lists active Buttons and Toggles, except those whose parent's name ends in "(placeholder
        // parent)". Example output: "btPlay btBuy(off) Player1(on)".
        var names = Object.FindObjectsOfType<Selectable>()
            .Where(s => (s is Button || s is Toggle) && !(s.transform.parent != null && s.transform.parent.name.EndsWith("(placeholder parent)")))
            .Select(s => s.name + (s.interactable ? "" : "(off)") + (s is Toggle t && t.isOn ? "(on)" : ""));
        System.Console.WriteLine("buttons: " + string.Join(" ", names));
    }

    static RectTransform Button(string name, Transform parent, System.Action onClick)
    {
        // Wraps Build.Button and returns the RectTransform of the new button.
        return (RectTransform)Build.Button(name, parent, onClick).transform;
    }
}
