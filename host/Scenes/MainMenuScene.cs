// The main menu scene: MainMenu with its dialogs (create player, error, players list).
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static partial class Scenes
{
    static void MainMenuScene()
    {
        var canvas = Build.Add<Canvas>("Canvas").transform;
        var menu = Build.Add<MainMenu>("MainMenu", canvas);
        menu.btExtras = Button("btExtras", canvas, menu.Extras);
        menu.btBuy = Button("btBuy", canvas, menu.BuyNow);
        menu.btLevelEditor = Button("btLevelEditor", canvas, menu.LevelEditor).gameObject;
        foreach (var rt in new[] { menu.btExtras, menu.btBuy }) rt.gameObject.AddComponent<CanvasGroup>();

        var create = Build.Dialog("formCreatePlayer", canvas);
        var createPlayer = create.gameObject.AddComponent<interfaceCreatePlayer>();
        createPlayer.edName = Build.Add<TMP_InputField>("edName", create.transform);
        createPlayer.btCancel = Build.Button("btCancel", create.transform, createPlayer.CloseNewPlayer);
        create.EscapeButton = createPlayer.btCancel;
        create.OkButton = Build.Button("btOk", create.transform, createPlayer.NewPlayerOk);
        menu.formCreatePlayer = create;

        var error = Build.Dialog("formError", canvas);
        menu.formError = error.gameObject.AddComponent<formError>();
        menu.formError.labelText = Build.Add<TextMeshProUGUI>("labelText", error.transform);
        error.OkButton = Build.Button("btOk", error.transform, menu.formError.CloseError);

        var players = Build.Dialog("formPlayers", canvas);
        var list = players.gameObject.AddComponent<MainMenu_Players>();
        menu.formPlayers = (RectTransform)players.transform;
        list.Background = Build.Obj("Background", players.transform);
        list.ToggleGroup = list.Background.AddComponent<ToggleGroup>();
        for (int i = 1; i <= 5; i++)
        {
            var slot = Build.Toggle("Player" + i, list.Background.transform);
            slot.group = list.ToggleGroup;
            Build.Add<TextMeshProUGUI>("ButtonLabel", slot.transform);
            list.PlayersList.Add(slot);
        }
        MainMenuMore(menu, canvas);
    }

    static partial void MainMenuMore(MainMenu menu, Transform canvas);

    static RectTransform Button(string name, Transform parent, System.Action onClick)
    {
        return (RectTransform)Build.Button(name, parent, onClick).transform;
    }
}
