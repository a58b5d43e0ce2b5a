// The board editor scene (the designer's build): the board in editor mode, BoardEditor with its tool buttons, the
// available-token toggles, the key toggles, level items, the objectives panel, the save and load dialogs and their
// slot prefabs; the commands that paint cells and pick slots, and the editor's show lines.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
    // The tool buttons, named as BoardEditor.SetOperation reads them.
    static readonly string[] EditorTools =
    {
        "btTab", "btKey", "btLock", "btGold", "btMetal", "btChain", "btRock", "btGate", "btImp", "btIce", "btNoSpawn", "btEmpty", "btToken",
        "btPowerUp1", "btPowerUp3a", "btPowerUp3b", "btPowerUp2", "btBigRock",
        "btPowerUpHammer", "btPowerUpLighning", "btPowerUpStake", "btPowerUpTorch", "btPowerUpWand", "btPowerUpWhirlwind",
    };
    static readonly string[] EditorLevelItemSprites = { "chest_closed", "powerup_hammer", "powerup_lighning", "powerup_stake", "powerup_torch", "powerup_wand", "powerup_whirlwind" };
    static GameObject editorLevelItemPrefab;

    static void RegisterEditor()
    {
        SceneManager.Register("editor", EditorScene);
        SlotPrefab("Prefabs/btSaveLevel", slot => slot.SaveOk);
        SlotPrefab("Prefabs/btLoadLevel", slot => slot.LoadLevel);
        editorLevelItemPrefab = Build.Prefab("Editor/btLevelItem", root =>
        {
            root.AddComponent<Toggle>();
            var item = root.AddComponent<EditorLevelItem>();
            item.Image = Build.Add<Image>("Image", root.transform);
            item.labelLevel = Build.Add<TextMeshProUGUI>("labelLevel", root.transform);
            item.labelToAppear = Build.Add<TextMeshProUGUI>("labelToAppear", root.transform);
        });
        Host.MoreCommands["paint"] = args => Paint(int.Parse(args[0]), int.Parse(args[1]), args.Length > 2 && args[2] == "right");
        Host.MoreCommands["cellkey"] = args => CellKey(int.Parse(args[0]), int.Parse(args[1]), args[2]);
        Host.MoreCommands["tokens"] = args => ClickTokens(args);
        Host.MoreCommands["item"] = args => LevelItem(args[0], args[1]);
        Host.MoreCommands["slot"] = args => Slot(args[0], args.Length > 1 && args[1] == "expert");
        Host.ShowHooks.Add(ShowEditor);
        // The item list refers to the board's own sprites (handed out when it wakes), as the placed items do.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "editor") UnityEngine.Object.FindObjectOfType<EditorLevelItems>().Sprites.AddRange(EditorLevelItemSprites.Select(Board.board.getTokenSprite));
        };
    }

    // A level slot of the save and load dialogs: a button whose click hands on to ButtonSaveLoad, with its number as text.
    static void SlotPrefab(string path, Func<ButtonSaveLoad, UnityEngine.Events.UnityAction> handler)
    {
        Build.Prefab(path, root =>
        {
            root.AddComponent<Image>();
            var slot = root.AddComponent<ButtonSaveLoad>();
            root.AddComponent<Button>().onClick.AddListener(handler(slot));
            Build.Add<TextMeshProUGUI>("label", root.transform);
        });
    }

    static void EditorScene()
    {
        var board = BoardObjects(true);
        var canvas = Build.Add<Canvas>("Canvas", board.InterfaceCamera.transform).transform;
        var editor = Build.Add<BoardEditor>("BoardEditor", canvas);
        editor.Board = board;
        board.Editor = editor;

        foreach (var name in EditorTools)
        {
            var button = Build.Add<Button>(name, canvas);
            button.onClick.AddListener(() => editor.SetOperation(new PointerEventData(EventSystem.current) { pointerPress = button.gameObject }));
        }
        editor.btNew = Build.Button("btNew", canvas, () => editor.EditorNew()).gameObject;
        editor.btNext = Build.Button("btNext", canvas, editor.NextLevel).gameObject;
        editor.btPrior = Build.Button("btPrior", canvas, editor.PriorLevel).gameObject;
        editor.btSave = Build.Button("btSave", canvas, editor.Save).gameObject;

        editor.cbAutoCalculate = Build.Toggle("cbAutoCalculate", canvas, true);
        editor.cbAutoCalculate.onValueChanged.AddListener(editor.AutoCalculateScore);
        editor.cbAutoCalculateTime = Build.Toggle("cbAutoCalculateTime", canvas, true);
        editor.cbAutoCalculateTime.onValueChanged.AddListener(editor.AutoCalculateScoreTime);
        var keys = new[] { 1, 2, 3, 4 }.Select(i => Build.Toggle("Key" + i, canvas, true)).ToArray();
        (editor.Key1, editor.Key2, editor.Key3, editor.Key4) = (keys[0], keys[1], keys[2], keys[3]);
        foreach (var key in keys) key.onValueChanged.AddListener(on => editor.SetActiveKeyLock());

        // The available tokens: a toggle named by each token (the first five on), and the six slots that show the chosen ones.
        editor.AvailableTokens = Build.Obj("AvailableTokens", canvas);
        for (int i = 1; i <= 8; i++) Build.Toggle("token" + i, editor.AvailableTokens.transform, i <= 5);
        editor.LevelTokens = new BoardEditorLevelTokens();
        for (int i = 1; i <= 8; i++) editor.LevelTokens.TokenSprites.Add(Sprite.Blank("token" + i));
        var slots = Enumerable.Range(1, 6).Select(i => Build.Add<Image>("Token" + i, canvas)).ToArray();
        (editor.LevelTokens.Token1, editor.LevelTokens.Token2, editor.LevelTokens.Token3) = (slots[0], slots[1], slots[2]);
        (editor.LevelTokens.Token4, editor.LevelTokens.Token5, editor.LevelTokens.Token6) = (slots[3], slots[4], slots[5]);

        var items = Build.Add<EditorLevelItems>("EditorLevelItems", canvas);
        items.Prefab = editorLevelItemPrefab;
        items.Content = (RectTransform)Build.Obj("Content", items.transform).transform;
        items.ToggleGroup = items.Content.gameObject.AddComponent<ToggleGroup>();

        // The objectives panel: a row a kind, named by it, each with its count label (the token rows show the token).
        var objectives = Build.Dialog("formObjectives", canvas);
        var panel = objectives.gameObject.AddComponent<EditorLevelObjectives>();
        panel.Objectives = Enum.GetValues(typeof(BoardObjectiveType)).Cast<BoardObjectiveType>().Select(kind =>
        {
            var row = Build.Add<EditorBoardObjective>(kind.ToString(), objectives.transform);
            row.gameObject.AddComponent<Image>();
            row.ObjectiveType = kind;
            row.Objective = new BoardObjective(0);
            row.label = Build.Add<TextMeshProUGUI>("label", row.transform);
            return row.gameObject;
        }).ToArray();
        objectives.EscapeButton = Build.Button("btClose", objectives.transform, panel.Close);
        Build.Button("btObjectives", canvas, () => Dialogs.ShowDialog(objectives));

        var save = Build.Dialog("formSave", canvas);
        var saveLevel = save.gameObject.AddComponent<EditorSaveLevel>();
        saveLevel.Buttons = (RectTransform)Build.Obj("Buttons", save.transform).transform;
        saveLevel.ButtonsExpert = (RectTransform)Build.Obj("ButtonsExpert", save.transform).transform;
        save.EscapeButton = Build.Button("btClose", save.transform, save.CloseDialog);
        editor.formSave = save;

        var load = Build.Dialog("formLoad", canvas);
        var loadLevel = load.gameObject.AddComponent<EditorLoadLevel>();
        loadLevel.Buttons = (RectTransform)Build.Obj("Buttons", load.transform).transform;
        loadLevel.ButtonsExpert = (RectTransform)Build.Obj("ButtonsExpert", load.transform).transform;
        load.EscapeButton = Build.Button("btClose", load.transform, load.CloseDialog);
        editor.formLoad = load;
    }

    // A mouse press on a cell with the left (or right) button, held for a frame and released; the pointer stays on the cell.
    static void Paint(int col, int row, bool right)
    {
        Host.WaitForInput();
        int button = right ? 1 : 0;
        Input.mousePosition = CellPoint(col, row);
        Input.SetMouseButton(button, true);
        EngineLoop.Step();
        Input.SetMouseButton(button, false);
        EngineLoop.Step();
    }

    // A key pressed with the pointer on a cell (1-4 set its lock group, Q clears it, F fixes its token).
    static void CellKey(int col, int row, string key)
    {
        Input.mousePosition = CellPoint(col, row);
        EngineLoop.Step();
        Host.Key(key.Length == 1 && char.IsDigit(key[0]) ? "Alpha" + key : key);
    }

    // Clicks on available-token toggles: each flips, and the click hands on to BoardEditor.SetAvailableTokens.
    static void ClickTokens(string[] names)
    {
        foreach (var name in names) Host.Click(name);
        BoardEditor.instance.SetAvailableTokens();
    }

    // A level item of the editor's list, by its sprite: Click (paint it), Plus or Minus (how many are to appear).
    static void LevelItem(string sprite, string action)
    {
        var item = UnityEngine.Object.FindObjectsOfType<EditorLevelItem>().FirstOrDefault(i => i.Image.sprite.name == sprite)
                   ?? throw new ArgumentException("no level item " + sprite);
        if (action.Equals("click", StringComparison.OrdinalIgnoreCase)) item.GetComponent<Toggle>().isOn = true;
        typeof(EditorLevelItem).GetMethod(char.ToUpper(action[0]) + action.Substring(1).ToLower()).Invoke(item, null);
    }

    // Clicks the level slot of that number in the open save or load dialog (casual, or expert).
    static void Slot(string number, bool expert)
    {
        Host.WaitForInput();
        var dialog = Dialogs.Modals.LastOrDefault(d => d && (d.GetComponent<EditorSaveLevel>() || d.GetComponent<EditorLoadLevel>()))
                     ?? throw new ArgumentException("no save or load dialog open");
        var button = dialog.transform.Find(expert ? "ButtonsExpert" : "Buttons").GetComponentsInChildren<Button>().FirstOrDefault(b => int.Parse(b.name) == int.Parse(number))
                     ?? throw new ArgumentException("no slot " + number + (expert ? " expert" : ""));
        button.Press();
    }

    // In the editor: level, tool, settings, tokens, level items, objectives, the slots of an open dialog and the grid.
    static void ShowEditor()
    {
        var editor = BoardEditor.instance;
        if (SceneManager.GetActiveScene().name != "editor" || !editor || !Board.board || Board.board.Tabs == null) return;
        var info = Board.board.Info;
        Console.WriteLine("  editor: level " + (info.Level == -1 ? "new" : info.Level.ToString()) + " (" + (info.Expert ? "expert" : "casual") + "), tool " + editor.ActiveOperation
                          + ", background " + info.Background + ", moves " + info.MovementsLimit + ", time " + info.TimeLimit + " s, gold " + info.LevelGold);
        Console.WriteLine("  stars: moves " + info.Star1Moves + "/" + info.Star2Moves + "/" + info.Star3Moves + (info.AutoCalculateScore ? " (auto)" : "")
                          + ", time " + info.Star1Time + "/" + info.Star2Time + "/" + info.Star3Time + (info.AutoCalculateScoreTime ? " (auto)" : "")
                          + ", keys on: " + string.Join(" ", new[] { editor.Key1, editor.Key2, editor.Key3, editor.Key4 }.Where(k => k.isOn).Select(k => k.name)));
        Console.WriteLine("  tokens: " + string.Join(" ", info.AvailableTokens) + "; level items: max " + info.MaxLevelItems + ", "
                          + string.Join(", ", Board.board.LevelItems.Items.Where(i => i.Qtde > 0).Select(i => i.Item + " to appear " + i.Qtde)));
        var goals = typeof(BoardObjectives).GetFields().Select(f => (name: f.Name, o: (BoardObjective)f.GetValue(Board.board.Objectives)))
            .Where(g => g.o.Qtde > 0).Select(g => (g.name.StartsWith("Token") ? g.o.spriteId : g.name) + " " + g.o.Qtde);
        Console.WriteLine("  objectives: " + string.Join(", ", goals));
        foreach (var dialog in Dialogs.Modals.Where(d => d && (d.GetComponent<EditorSaveLevel>() || d.GetComponent<EditorLoadLevel>())))
            foreach (var list in new[] { "Buttons", "ButtonsExpert" })
            {
                var buttons = dialog.transform.Find(list).GetComponentsInChildren<Button>().ToList();
                string Marked(string sprite) => string.Join(" ", buttons.Where(b => b.GetComponent<Image>().sprite.name == sprite).Select(b => b.name));
                Console.WriteLine("  " + dialog.name + " " + (list == "Buttons" ? "casual" : "expert") + ": " + buttons.Count + " slots, files: " + Marked("base_blue") + "; this level: " + Marked("base_yellow"));
            }
        Console.WriteLine("  grid (1-8 tokens, G gate, R rock, M metal, I imp, K key, L lock, C level item, B big rock, P power-up, # chain, * ice, $ gold, U level power-up,");
        Console.WriteLine("        n no-spawn, e empty at start, /N lock group, ! fixed, ~ locked away, . empty tab, - no tab):");
        var cols = Enumerable.Range(1, info.TotalColunas - 2).ToList();
        Console.WriteLine("     " + string.Concat(cols.Select(c => c.ToString().PadLeft(5))));
        for (int row = 1; row < info.TotalLinhas - 1; row++)
            Console.WriteLine("  " + row.ToString().PadLeft(3) + string.Concat(cols.Select(col => EditorCell(Board.board.Tabs[col, row]).PadLeft(5))));
    }

    static string EditorCell(BoardTab tab)
    {
        if (tab == null || !tab.Visible) return "-";
        string s = tab.IsInvisibleOrLocked() ? "~" : Cell(tab);
        if (s.StartsWith("?")) s = "U" + s.Substring(1);
        if (tab.Token && tab.Token.TokenFixo) s += "!";
        if (tab.NoSpawn) s += "n";
        if (tab.Emptyatstart) s += "e";
        if (tab.Locked > 0) s += "/" + tab.Locked;
        return s;
    }
}
