// The paywall scene (MainMenu.UnlockNow, Main.BuyNow): BuyNow with its title and buttons, and the player's labels.
using TMPro;
using TWD.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    static void RegisterPaywall()
    {
        // Called through RegisterAll's reflection scan, like every other parameterless static
        // Register method.
        SceneManager.Register("paywall", PaywallScene);
    }

    static void PaywallScene()
    {
        Build.Add<Camera>("Main Camera").tag = "MainCamera";
        var canvas = Build.Add<Canvas>("Canvas").transform;
        var buy = Build.Add<BuyNow>("BuyNow", canvas);
        buy.labelTitle = Build.Add<TextMeshProUGUI>("labelTitle", buy.transform);
        // Both buttons are placed on the canvas rather than under BuyNow, but each calls a method
        // of the BuyNow component.
        Build.Button("btBuyNow", canvas, buy.Buy);
        Build.Button("btMainMenu", canvas, buy.MainMenu);
        foreach (var info in new[] { PlayerLabelInfo.Level, PlayerLabelInfo.Score, PlayerLabelInfo.Gold })
        {
            // These labels are TextMeshPro, not TextMeshProUGUI, and are named labelLevel,
            // labelScore and labelGold. Each PlayerLabel is told which player value it shows.
            var label = Build.Add<TextMeshPro>("label" + info, canvas);
            label.gameObject.AddComponent<PlayerLabel>().Info = info;
        }
    }
}
