// The map scene (the level map, the school with its store, the story dialogs) and the credits scene.
using System.Collections.Generic;
using System.Linq;
using CameraTransitions;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
    // The school's store items: name, price, and the group that unlocks them (0: unlocked from the start).
    static readonly (string name, int price, int group)[] StoreItems =
    {
        ("pumpkin", 200, 0), ("skull", 400, 1), ("hat", 600, 2), ("hand", 800, 3),
        ("broom", 1000, 4), ("cauldron", 1200, 5), ("coffin", 1500, 5),
    };
    /// <summary>
    /// Sets how many MapLevel objects are built, the spacing between them, and the top of the
    /// locked range that ShowMap prints.
    /// </summary>
    const int MapLevels = 100;

    /// <summary>
    /// Found and invoked by RegisterAll's reflection scan, because it is a static, parameterless
    /// method whose name starts with Register.
    /// </summary>
    static void RegisterMap()
    {
        SceneManager.Register("map", MapScene);
        // The credits scene holds only a camera tagged MainCamera, so the objects that find the
        // main camera by its tag get one.
        SceneManager.Register("credits", () => Build.Add<Camera>("Main Camera").tag = "MainCamera");
        // The hover command passes only its first argument as the object name, so calling it with
        // no arguments throws an index error.
        Host.MoreCommands["hover"] = args => Hover(args[0]);
        Host.ShowHooks.Add(ShowMap);
    }

    static void MapScene()
    {
        var transition = Build.Add<CameraTransitionsAssistant>("CameraTransition");
        var mapCamera = Build.Add<Camera>("MapCamera");
        mapCamera.tag = "MainCamera";
        // Only the map camera is tagged MainCamera. Map and SchoolScreen are both given the same
        // two cameras and the same transition assistant, so either screen can switch between the
        // two views.
        var schoolCamera = Build.Add<Camera>("SchoolCamera", null, false);

        // The map: its levels on a scrolled content, the level info panel, the menu and demo dialogs.
        var map = Build.Add<Map>("Map", Build.Add<Canvas>("MapCanvas", mapCamera.transform).transform);
        map.CameraTransition = transition;
        map.MapCamera = mapCamera;
        map.SchoolCamera = schoolCamera;
        // Levels go under Content, and Content goes under ScrollView, so Content's anchored y
        // (which ShowMap prints as the scroll) moves all the levels together.
        map.ScrollView = (RectTransform)Build.Obj("ScrollView", map.transform).transform;
        map.Content = (RectTransform)Build.Obj("Content", map.ScrollView).transform;
        for (int n = 1; n <= MapLevels; n++)
        {
            // Level numbers run from 1 to MapLevels, and each step up is 2730 / 99 ≈ 27.58 units.
            // Level 1 sits at -1376, level 50 at about -24.8, and level 100 at 1354. Each level's
            // button calls Click on that same level's component.
            var level = Build.Add<MapLevel>("MapLevel" + n, map.Content);
            level.Level = n;
            // From the bottom of the map (level 1, content at 2730) to the top (level 100, content at 0).
            ((RectTransform)level.transform).anchoredPosition = new Vector2(0, -1376 + (n - 1) * 2730f / (MapLevels - 1));
            level.LevelSprite = level.gameObject.AddComponent<Image>();
            level.gameObject.AddComponent<Button>().onClick.AddListener(level.Click);
        }
        map.labelLevel = Build.Add<TextMeshProUGUI>("labelLevel", map.transform);
        map.btPlay = Button("btPlay", map.transform, map.Play);
        Build.Button("btMenu", map.transform, map.Menu);
        Build.Button("btSchool", map.transform, map.School);
        // The level info panel groups the level label, the Completed block with its moves and time
        // labels, and the Locked and ClickToPlay labels. Those last two come from Label, so their
        // text comes from localization terms.
        map.InfoCanvasGroup = Build.Add<CanvasGroup>("LevelInfo", map.transform, false);
        var info = map.InfoCanvasGroup.transform;
        map.labelLevelInfo = Build.Add<TextMeshProUGUI>("labelLevelInfo", info);
        map.LevelInfoObject = (RectTransform)Build.Obj("Completed", info).transform;
        map.labelMovesInfo = Build.Add<TextMeshProUGUI>("labelMovesInfo", map.LevelInfoObject);
        map.labelTimeInfo = Build.Add<TextMeshProUGUI>("labelTimeInfo", map.LevelInfoObject);
        map.LockedObject = Label("Locked", info, "locked");
        map.ClickToPlayObject = Label("ClickToPlay", info, "clicktoplay");
        map.ArrowPlay = Arrow("ArrowPlay", map.transform);
        map.formMenu = Build.Dialog("formMenu", map.transform);
        // Each menu button is bound to the Map method paired with it. The close button, added
        // after them, becomes the dialog's EscapeButton.
        foreach (var (name, action) in new (string, System.Action)[] { ("btOptions", map.Options), ("btMainMenu", map.MainMenu), ("btQuit", map.QuitGame), ("btCredits", map.Credits) })
            Build.Button(name, map.formMenu.transform, action);
        map.formMenu.EscapeButton = Build.Button("btClose", map.formMenu.transform, map.formMenu.CloseDialog);
        map.formDemoEnded = Build.Dialog("formDemoEnded", map.transform);
        Label("labelDemoEnded", map.formDemoEnded.transform, "demoended");
        // In the demo-ended dialog, the OK button buys the game and the escape button only closes
        // the dialog.
        map.formDemoEnded.OkButton = Build.Button("btBuy", map.formDemoEnded.transform, map.BuyGame);
        map.formDemoEnded.EscapeButton = Build.Button("btClose", map.formDemoEnded.transform, map.formDemoEnded.CloseDialog);
        Build.Add<Gift>("Gift", Build.Obj("GiftString", map.transform).transform);
        Build.Add<Hat>("Hat", Build.Obj("HatString", map.transform).transform);

        // The school: the items in the room, the store buttons, the buy dialog and the story dialog box.
        var schoolCanvas = Build.Add<Canvas>("SchoolCanvas", schoolCamera.transform).transform;
        var school = Build.Add<SchoolScreen>("SchoolScreen", schoolCanvas);
        map.SchoolScreen = school;
        school.MapScreen = map;
        school.MapCamera = mapCamera;
        school.SchoolCamera = schoolCamera;
        school.CameraTransition = transition;
        school.labelGold = Build.Add<TextMeshProUGUI>("labelGold", school.transform);
        school.btMap = Build.Add<CanvasGroup>("btMap", school.transform);
        school.btMap.gameObject.AddComponent<Button>().onClick.AddListener(school.Map);
        school.ArrowMap = Arrow("ArrowMap", school.transform);
        school.ArrowFirstItem = Arrow("ArrowFirstItem", school.transform);
        Build.Add<Owl>("Owl", school.transform);
        Build.Add<Spider>("Spider", Build.Obj("SpiderString", school.transform).transform);

        // The store buttons sit on the school canvas beside the school screen, not under it. The
        // map keeps a reference to them.
        var store = Build.Add<StoreButtons>("StoreButtons", schoolCanvas);
        map.StoreButtons = store;
        store.btLeft = Build.Button("btLeft", store.transform, store.Prior);
        store.btRight = Build.Button("btRight", store.transform, store.Next);
        // There are four slot sprites for the four buttons that are visible at a time. ShowMap
        // brackets the same window, from ActiveButtonIndex to ActiveButtonIndex + 3.
        for (int i = 0; i < 4; i++) store.SlotSprites.Add(Sprite.Blank("Slot" + (i + 1)));
        var room = Build.Obj("Room", schoolCamera.transform).transform;
        var groups = new[] { null, school.Group1, school.Group2, school.Group3, school.Group4, school.Group5 };
        foreach (var (name, price, group) in StoreItems)
        {
            // Each store item is built as two linked objects. One is a School object with a
            // SpriteRenderer in the Room under the school camera. The other is a StoreButton on
            // the canvas that holds that item, its price and whether it starts unlocked, which is
            // true only for the pumpkin.
            var item = Build.Add<School>(name, room);
            item.ItemName = name;
            item.gameObject.AddComponent<SpriteRenderer>();
            var button = Build.Add<StoreButton>(name + "_Buy", store.transform);
            Build.Add<Image>("Back", button.transform);
            button.gameObject.AddComponent<Button>().onClick.AddListener(button.Buy);
            button.SchoolItem = item;
            button.Price = price;
            button.DefaultUnlocked = group == 0;
            store.StoreButtonsList.Add(button);
            if (group > 0) groups[group].Add(button);
            // This sets the SchoolScreen field named after the item with its first letter
            // capitalized, so "pumpkin" goes to Pumpkin. If there is no public field with that
            // name, GetField returns null and SetValue throws, which stops the scene build.
            typeof(SchoolScreen).GetField(char.ToUpper(name[0]) + name.Substring(1)).SetValue(school, button);
        }

        var buy = Build.Dialog("formBuy", schoolCanvas).gameObject.AddComponent<formBuy>();
        school.formBuy = buy;
        // The three variant toggles share one ToggleGroup and only the first starts on, so exactly
        // one variant is selected when the dialog opens.
        var variants = buy.gameObject.AddComponent<ToggleGroup>();
        var toggles = new Toggle[3];
        var images = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            toggles[i] = Build.Toggle("Item" + (i + 1), buy.transform, i == 0);
            toggles[i].group = variants;
            toggles[i].graphic = Build.Add<Image>("Checkmark", toggles[i].transform);
            images[i] = Build.Add<Image>("Image", toggles[i].transform);
        }
        (buy.Item1, buy.Item2, buy.Item3) = (toggles[0], toggles[1], toggles[2]);
        (buy.Item1Image, buy.Item2Image, buy.Item3Image) = (images[0], images[1], images[2]);
        buy.labelTitle = Build.Add<TextMeshProUGUI>("labelTitle", buy.transform);
        buy.labelDescription = Build.Add<TextMeshProUGUI>("labelDescription", buy.transform);
        buy.CoinPrice = Build.Add<CanvasGroup>("CoinPrice", buy.transform);
        buy.labelPrice = Build.Add<TextMeshProUGUI>("labelPrice", buy.CoinPrice.transform);
        buy.CoinNeedMore = Build.Add<CanvasGroup>("CoinNeedMore", buy.transform);
        buy.labelNeedMore = Build.Add<TextMeshProUGUI>("labelNeedMore", buy.CoinNeedMore.transform);
        buy.btBuy = Build.Button("btBuy", buy.transform, buy.Buy);
        buy.btChange = Build.Button("btChange", buy.transform, buy.Change);
        // The Buy and Change buttons each get a CanvasGroup on their own object, separate from the
        // dialog's.
        buy.btBuy.gameObject.AddComponent<CanvasGroup>();
        buy.btChange.gameObject.AddComponent<CanvasGroup>();
        Build.Button("btClose", buy.transform, buy.Close);

        var dialog = Build.Dialog("MapDialog", schoolCanvas).gameObject.AddComponent<MapDialog>();
        map.MapDialog = dialog;
        // The three character images go into Personagens in order Char1 to Char3, so list index i
        // holds Char(i+1).
        for (int i = 1; i <= 3; i++) dialog.Personagens.Add(Build.Add<Image>("Char" + i, dialog.transform, false));
        dialog.BoxDialog = (RectTransform)Build.Obj("BoxDialog", dialog.transform, false).transform;
        dialog.BoxDialog.gameObject.AddComponent<CanvasGroup>();
        // Both title labels are named labelTitle and differ only by their TitleLeft and TitleRight
        // parents. MapDialog reaches them through its fields, not by name.
        dialog.BoxDialogTitleLeftLabel = Build.Add<TextMeshProUGUI>("labelTitle", Build.Obj("TitleLeft", dialog.BoxDialog).transform);
        dialog.BoxDialogTitleRightLabel = Build.Add<TextMeshProUGUI>("labelTitle", Build.Obj("TitleRight", dialog.BoxDialog).transform);
        dialog.labelDialog = Build.Add<TextMeshProUGUI>("labelDialog", dialog.BoxDialog);
        dialog.NextArrow = Build.Add<Image>("NextArrow", dialog.BoxDialog);
        // Next sits inside the dialog box and Skip sits on the dialog itself, so Skip stays
        // reachable outside the box.
        Build.Button("btNext", dialog.BoxDialog, dialog.NextDialog);
        Build.Button("btSkip", dialog.transform, dialog.SkipDialog);
    }

    /// <summary>
    /// Adds a Localize component with the given term, so the label's text comes from that term. It
    /// returns the label's RectTransform so callers can store it as a layout object.
    /// </summary>
    static RectTransform Label(string name, Transform parent, string term)
    {
        var label = Build.Add<TextMeshProUGUI>(name, parent);
        label.gameObject.AddComponent<Localize>().Term = term;
        return (RectTransform)label.transform;
    }

    /// <summary>
    /// The Image and the ArrowHelp go on the same object, and the ArrowHelp is returned for the Map
    /// and SchoolScreen fields.
    /// </summary>
    static ArrowHelp Arrow(string name, Transform parent)
    {
        var arrow = Build.Obj(name, parent, false);
        arrow.AddComponent<Image>();
        return arrow.AddComponent<ArrowHelp>();
    }

    // The pointer moves onto a UI object (a map level shows its info): exit from the last one, enter this one.
    static GameObject hovered;
    /// <summary>
    /// hovered keeps its value between calls, so each hover first sends exit to the object entered
    /// last time. If that object has been destroyed, Unity's null check skips the exit.
    /// </summary>
    static void Hover(string objectName)
    {
        var data = new PointerEventData(EventSystem.current);
        if (hovered) foreach (var h in hovered.GetComponents<IPointerExitHandler>()) h.OnPointerExit(data);
        // If several active objects share the name, the last one returned by FindObjectsOfType
        // wins. If there is none, the throw happens before the assignment, so hovered keeps the
        // old object, which has already received exit.
        hovered = Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).LastOrDefault(g => g.name == objectName && g.activeInHierarchy)
                  ?? throw new System.ArgumentException("no active object " + objectName);
        foreach (var h in hovered.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(data);
    }

    // The map's buttons (stars, lock, selection) or the school's store window, whichever camera is on.
    static void ShowMap()
    {
        // Prints nothing unless the map scene is active and a live Map.instance exists.
        if (SceneManager.GetActiveScene().name != "map" || !Map.instance) return;
        var save = Main.main.Player.SaveData;
        if (Map.instance.isActiveAndEnabled)
        {
            var levels = Object.FindObjectsOfType<MapLevel>().OrderBy(l => l.Level).ToList();
            // Only levels whose first star is active are listed, each with one asterisk per active
            // star. Level 4 with two stars prints "4:**".
            var stars = levels.Where(l => l.Star1.activeSelf).Select(l => l.Level + ":" + new string('*', new[] { l.Star1, l.Star2, l.Star3 }.Count(s => s.activeSelf)));
            // The locked range runs from the level after the unlocked one up to MapLevels, so
            // UnlockedLevel 7 prints "locked 8-100".
            System.Console.WriteLine("  map: selected " + save.Level + ", unlocked " + save.UnlockedLevel + ", locked " + (save.UnlockedLevel + 1) + "-" + MapLevels
                    + ", stars " + (stars.Any() ? string.Join(" ", stars) : "none") + ", scroll " + Map.instance.Content.anchoredPosition.y);
        }
        var store = StoreButtons.instance;
        // Each item prints as locked, as "bought N" when Bought is 0 or more, or otherwise as its
        // price. "[" opens before ActiveButtonIndex. "]" closes after index +3, or after the last
        // item if the list ends first. With the seven items and index 4, that gives "[broom(...)
        // cauldron(...) coffin(...)]".
        if (store && store.isActiveAndEnabled)
            System.Console.WriteLine("  school: store " + string.Join(" ", store.StoreButtonsList.Select((b, i) =>
                (i == store.ActiveButtonIndex ? "[" : "") + b.SchoolItem.ItemName + "(" + (b.SchoolItemSave.Locked ? "locked" : b.SchoolItemSave.Bought >= 0 ? "bought " + b.SchoolItemSave.Bought : b.Price.ToString()) + ")"
                + (i == store.ActiveButtonIndex + 3 || i == store.StoreButtonsList.Count - 1 && i < store.ActiveButtonIndex + 3 ? "]" : ""))));
    }

}
