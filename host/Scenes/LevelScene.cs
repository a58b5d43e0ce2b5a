// The level scene: the board (tabs, tokens, the BoardItems pool, cameras, sprite atlas), the level interface with its
// forms, objectives, score and power-up bars; the board input (tap, swap) and the board's show lines.
using System;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using TMPro;
using TWD.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;

public static partial class Scenes
{
    // The sprites that level files and the game's code name (blank art).
    static readonly string[] BoardSprites = new[]
    {
        "tile1", "tab_grid", "rock_01", "rock_02", "gate", "metal_01", "metal_02", "metal_03", "imp", "key", "lock", "chain", "ice_01", "ice_02",
        "golden_tile", "golden_tile-coin", "bag_gold", "chest_closed", "chest_opened", "bigrock_09",
        "onboard_powerup_01", "onboard_powerup_01_use", "onboard_powerup_01_empty", "onboard_powerup_02", "onboard_powerup_03a", "onboard_powerup_03b",
        "powerup_hammer", "powerup_lighning", "powerup_stake", "powerup_torch", "powerup_wand", "powerup_whirlwind",
    }.Concat(Enumerable.Range(1, 8).Select(i => "token" + i))
     .Concat(Enumerable.Range(1, 17).Select(i => "b" + i))
     .Concat(Enumerable.Range(1, 8).SelectMany(i => new[] { "bigrock_0" + i + "_1", "bigrock_0" + i + "_2" })).ToArray();

    /// <summary>
    /// Filled by PoolPrefab during registration. Every later BoardObjects call adds these prefabs
    /// to its BoardItems pool, so RegisterLevel must run before any board is built.
    /// </summary>
    static readonly List<Transform> BoardItemPrefabs = new List<Transform>();
    /// <summary>
    /// The edge length of the square box colliders on the tab and token prefabs.
    /// </summary>
    const float CellSize = 64;

    /// <summary>
    /// Registers the "level" scene builder, the pooled board prefabs, the objective and background
    /// prefabs, the tap and swap commands and the board's show lines. The command keys are
    /// lowercase to match Exec's lowercased word.
    /// </summary>
    static void RegisterLevel()
    {
        SceneManager.Register("level", LevelScene);
        BoardItemsPrefabs();
        Build.Prefab("Prefabs/LevelObjective", root => root.AddComponent<LevelObjective>());
        // Creates the background prefabs bk1 through bk6.
        for (int i = 1; i <= 6; i++) Build.Prefab("Prefabs/Backgrounds/bk" + i, root => root.AddComponent<SpriteRenderer>());
        // Usage is "tap col row". A non-numeric argument throws FormatException, which Exec
        // prints.
        Host.MoreCommands["tap"] = args => Tap(int.Parse(args[0]), int.Parse(args[1]));
        // Usage is "swap col1 row1 col2 row2": press on the first cell and drag to the second.
        Host.MoreCommands["swap"] = args => Swap(int.Parse(args[0]), int.Parse(args[1]), int.Parse(args[2]), int.Parse(args[3]));
        Host.ShowHooks.Add(ShowBoard);
    }

    // Every prefab that the game's code spawns from the BoardItems pool.
    static void BoardItemsPrefabs()
    {
        PoolPrefab("Tab", root =>
        {
            // Parts gives the tab a child for each of its display fields.
            Parts(root.AddComponent<BoardTab>());
            root.AddComponent<BoxCollider>().size = new Vector3(CellSize, CellSize, 1);
        });
        PoolPrefab("Token", root =>
        {
            // The tag and layer are set on the prefab root, so every pooled copy carries them.
            root.tag = "Token";
            root.layer = LayerMask.NameToLayer("Board");
            var token = root.AddComponent<Token>();
            // The sprite and key children are created and assigned before Parts runs. Parts skips
            // fields that are already set, so it only fills the token's remaining fields.
            token.tokenSprite = Build.Add<SpriteRenderer>("tokenSprite", root.transform);
            token.tokenSprite.sprite = Sprite.Blank("token1");
            token.Key = Build.Add<SpriteRenderer>("Key", root.transform, false);
            Build.Add<SpriteRenderer>("KeyShadow", token.Key.transform);
            // The selection effect scales the sprite child, not the token root.
            root.AddComponent<TokenSelecionadoEffect>().ObjectToScale = token.tokenSprite.gameObject;
            root.AddComponent<BoxCollider>().size = new Vector3(CellSize, CellSize, 1);
            Parts(token);
        });
        PoolPrefab("prefab_score", root => root.AddComponent<ScoreEffect>());
        PoolPrefab("prefab_coinbonus", root => root.AddComponent<CoinBonus>());
        PoolPrefab("prefab_coinuse", root => root.AddComponent<CoinUse>());
        PoolPrefab("BonusPowerUp", root => { root.AddComponent<SpriteRenderer>(); root.AddComponent<BonusPowerUp>(); });
        PoolPrefab("Rocket", root =>
        {
            root.AddComponent<SpriteRenderer>();
            // The rocket's collider is a trigger.
            root.AddComponent<BoxCollider>().isTrigger = true;
            root.AddComponent<PowerUp3>();
        });
        PoolPrefab("BombParticle", root => { root.AddComponent<ParticleSystem>(); root.AddComponent<BombParticle>(); });
        PoolPrefab("ExplodePowerUp1Trail", root => root.AddComponent<ExplodePowerUp01Trail>());
        PoolPrefab("WandParticle", root => { root.AddComponent<ParticleSystem>(); root.AddComponent<WandParticle>(); });
        PoolPrefab("GoldTokenFound", root => { root.AddComponent<SpriteRenderer>(); root.AddComponent<GoldTokenFound>(); });
        // The particle system sits on a child named "Particles", not on the root.
        PoolPrefab("Furacao", root => { root.AddComponent<SpriteRenderer>(); Build.Add<ParticleSystem>("Particles", root.transform); });
        // These three prefabs carry only a sprite renderer. The twelve names below carry only a
        // particle system.
        foreach (var name in new[] { "KeyFound", "LevelItemFound", "TokenMatchEffect" })
            PoolPrefab(name, root => root.AddComponent<SpriteRenderer>());
        foreach (var name in new[] { "Blood", "BombParticleExplode", "ExplodePowerUp1", "ExplodePowerUp2", "Lightning", "Smoke",
                                     "chain_break", "gate_break", "ice_break", "rock_break", "rock_break_big", "rock_break_middle" })
            PoolPrefab(name, root => root.AddComponent<ParticleSystem>());
    }

    // A cell or token has many display parts: each gets a blank child of its own (a placeholder would add a parent too).
    static void Parts(Component c)
    {
        // Scans the public instance fields. Each field that is still null and is typed GameObject,
        // a Renderer, a TMP_Text or exactly ParticleSystem gets a new child named after the field.
        // Example: a null public SpriteRenderer field "Glow" gets a child "Glow" with a
        // SpriteRenderer. Fields of other types stay null.
        foreach (var f in c.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
            if (f.GetValue(c) == null && (f.FieldType == typeof(GameObject) || typeof(Renderer).IsAssignableFrom(f.FieldType) || typeof(TMP_Text).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(ParticleSystem)))
            {
                var part = Build.Obj(f.Name, c.transform);
                // A GameObject field receives the child itself. Any other field receives a
                // component of the field's declared type added to that child.
                f.SetValue(c, f.FieldType == typeof(GameObject) ? (object)part : part.AddComponent(f.FieldType));
            }
    }

    static void PoolPrefab(string name, Action<GameObject> fill)
    {
        // The prefab is registered under the path "BoardItems/" plus its name, and its transform
        // is kept for BoardObjects.
        BoardItemPrefabs.Add(Build.Prefab("BoardItems/" + name, fill).transform);
    }

    // The board with its cameras, sprite atlas and BoardItems pool (the level scene and the board editor scene).
    public static Board BoardObjects(bool editorMode = false)
    {
        // A fresh pool named "BoardItems" receives every registered board prefab.
        var pool = PoolManager.Pools.Create("BoardItems");
        foreach (var prefab in BoardItemPrefabs) pool.AddPrefab(prefab);

        var interfaceCamera = Build.Add<Camera>("CameraInterface");
        // Only the interface camera carries the MainCamera tag, so Camera.main resolves to it and
        // not to the board camera.
        interfaceCamera.tag = "MainCamera";
        var background = Build.Add<Camera>("CameraBackground");
        var boardCamera = Build.Add<Camera>("BoardCamera");
        boardCamera.gameObject.AddComponent<BoardCamera>();
        // An EventSystem is created so that UI pointer events are delivered in this scene.
        Build.Add<EventSystem>("EventSystem");

        var board = Build.Add<Board>("Board");
        board.EditorMode = editorMode;
        board.BoardCamera = boardCamera;
        board.InterfaceCamera = interfaceCamera;
        board.CameraBackground = background;
        board.SpriteAtlas = new SpriteAtlas();
        // Every name the level files and the game's code use gets a blank sprite of that name in
        // the atlas.
        foreach (var name in BoardSprites) board.SpriteAtlas.Add(Sprite.Blank(name));
        // Cells of 65 units, rows counted down from y = 65 * 13: this puts an 8 by 8 playfield around the origin.
        board.transform.localPosition = new Vector3(-292, -552, 0);
        // The board comes back with its cameras, atlas and pool in place. The caller builds the
        // interface on top of it.
        return board;
    }

    static void LevelScene()
    {
        var board = BoardObjects();
        // The canvas is a child of the interface camera.
        var canvas = Build.Add<Canvas>("Canvas", board.InterfaceCamera.transform).transform;

        var ui = Build.Add<LevelInterface>("LevelInterface", canvas);
        ui.CameraInterface = board.InterfaceCamera;
        ui.CameraBackground = board.CameraBackground;
        ui.labelLevel = Build.Add<TextMeshProUGUI>("labelLevel", ui.transform);
        ui.labelCoin = Build.Add<TextMeshProUGUI>("labelCoin", ui.transform);
        ui.labelScore = Build.Add<AnimatedValue>("labelScore", ui.transform);
        // The animated score drives a TMP text that sits on its own object.
        ui.labelScore.label = ui.labelScore.gameObject.AddComponent<TextMeshProUGUI>();
        ui.PanelMovements = (RectTransform)Build.Obj("PanelMovements", ui.transform).transform;
        ui.MovesInterface = ui.PanelMovements.gameObject;
        ui.MovementsLeftLabel = Build.Add<TextMeshProUGUI>("MovementsLeftLabel", ui.PanelMovements);
        ui.MovementsLeftInfinity = Build.Add<Image>("MovementsLeftInfinity", ui.PanelMovements);
        ui.TimeLeftLabel = Build.Add<TextMeshProUGUI>("TimeLeftLabel", Build.Obj("PanelTime", ui.transform).transform);
        ui.labelNoValidMoves = Build.Add<TextMeshProUGUI>("labelNoValidMoves", ui.transform, false);
        // The "no valid moves" label is localized under the term "novalidmoves".
        ui.labelNoValidMoves.gameObject.AddComponent<I2.Loc.Localize>().Term = "novalidmoves";
        ui.LevelStartText = Build.Add<TextMeshProUGUI>("LevelStartText", ui.transform);
        ui.LevelStartImage = Build.Add<Image>("LevelStartImage", ui.transform);
        ui.HelpMask = (RectTransform)Build.Obj("HelpMask", ui.transform, false).transform;
        ui.HelpMask.gameObject.AddComponent<ToJ.Mask>();
        ui.ArrowHelp = HelpArrow("ArrowHelp", ui.transform);
        // The hint arrow is a child of the board, not the canvas. ShowBoard converts its position
        // back into board space to name the hinted cell.
        ui.HintArrow = Build.Add<HintArrow>("HintArrow", board.transform, false);
        ui.HintArrow.Arrow = Build.Add<SpriteRenderer>("Arrow", ui.HintArrow.transform);
        ui.HintArrow.Glow = Build.Add<SpriteRenderer>("Glow", ui.HintArrow.transform);
        // The menu button opens the level menu through ui.Menu.
        Build.Button("btMenu", ui.transform, ui.Menu);
        // Must run before the Level is built, because the completed dialog's Continue button is
        // wired below.
        LevelForms(ui, canvas);

        var objectives = Build.Add<LevelObjectives>("LevelObjectives", canvas);
        objectives.ObjectivesPanel = Build.Obj("ObjectivesPanel", objectives.transform);

        var score = Build.Add<LevelScore>("LevelScore", canvas);
        // Each star is a RectTransform "StarN" inside a CanvasGroup named "StarNPanel".
        var stars = new[] { 1, 2, 3 }.Select(i => (RectTransform)Build.Obj("Star" + i, Build.Add<CanvasGroup>("Star" + i + "Panel", score.transform).transform).transform).ToArray();
        (score.Star1Image, score.Star2Image, score.Star3Image) = (stars[0], stars[1], stars[2]);
        score.Moves1Star = Build.Add<TextMeshProUGUI>("Moves1Star", score.transform);
        score.Moves2Star = Build.Add<TextMeshProUGUI>("Moves2Star", score.transform);
        score.Moves3Star = Build.Add<TextMeshProUGUI>("Moves3Star", score.transform);

        // The power-up bar: its four slots (their use is the power-up issue's).
        var bar = Build.Add<LevelPowerUpBar>("LevelPowerUpBar", canvas);
        // One slot is created per LevelPowerUps value, in enum order, so the bar's list order
        // follows the enum.
        foreach (LevelPowerUps kind in Enum.GetValues(typeof(LevelPowerUps)))
        {
            var slot = Build.Add<LevelPowerUp>("PowerUp_" + kind, bar.transform);
            slot.PowerUp = kind;
            bar.LevelPowerUpList.Add(slot);
        }

        // Built last: Level.Start loads the level's board, which Board.Start (clearing its token list) must precede.
        var level = Build.Add<Level>("Level");
        level.btBackToEditor = Build.Obj("btBackToEditor", canvas, false);
        level.btBackToEditor.AddComponent<Button>().onClick.AddListener(level.BackToEditor);
        // Relies on LevelForms having created formLevelCompleted with its btContinue.
        ui.formLevelCompleted.GetComponent<formLevelCompleted>().btContinue.GetComponent<Button>().onClick.AddListener(level.BackToEditor);
    }

    // The dialogs the level interface opens: menu, level completed, out of moves / time, help, power-up unlocked.
    static void LevelForms(LevelInterface ui, Transform canvas)
    {
        ui.formMenu = Build.Dialog("formMenu", canvas);
        ui.formMenu.gameObject.AddComponent<formMenu>();
        // Five menu buttons, each wired to the interface handler of the same purpose.
        foreach (var (name, action) in new (string, Action)[] { ("btRestart", ui.RestartLevel), ("btMap", ui.BackToMap), ("btMainMenu", ui.MainMenu), ("btOptions", ui.Options), ("btQuit", ui.QuitGame) })
            Build.Button(name, ui.formMenu.transform, action);
        // The close button also serves as the dialog's escape button.
        ui.formMenu.EscapeButton = Build.Button("btClose", ui.formMenu.transform, ui.formMenu.CloseDialog);

        ui.formLevelCompleted = Build.Dialog("formLevelCompleted", canvas);
        var completed = ui.formLevelCompleted.gameObject.AddComponent<formLevelCompleted>();
        var t = completed.transform;
        // Continue is a bare Button with no handler here. LevelScene adds BackToEditor to it.
        completed.btContinue = Build.Add<Button>("btContinue", t).gameObject;
        completed.btContinue.AddComponent<CanvasGroup>();
        completed.labelTitle = Build.Add<TextMeshProUGUI>("labelTitle", t);
        completed.labelScore = Build.Add<TextMeshProUGUI>("labelScore", t);
        completed.lbMovements = Build.Add<TextMeshProUGUI>("lbMovements", t);
        completed.lbTime = Build.Add<TextMeshProUGUI>("lbTime", t);
        completed.lbRemainingMovements = Build.Add<TextMeshProUGUI>("lbRemainingMovements", Build.Obj("RemainingMovements", t).transform);
        completed.lbRemainingTime = Build.Add<TextMeshProUGUI>("lbRemainingTime", Build.Obj("RemainingTime", t).transform);
        completed.Star1 = (RectTransform)Build.Obj("Star1", Build.Obj("Star1Panel", t).transform).transform;
        completed.Star2 = (RectTransform)Build.Obj("Star2", Build.Obj("Star2Panel", t).transform).transform;
        completed.Star3 = (RectTransform)Build.Obj("Star3", Build.Obj("Star3Panel", t).transform).transform;
        // Creates four objective rows, Objective1 to Objective4, each with its own labelQtde text.
        completed.Objectives = Enumerable.Range(1, 4).Select(i =>
        {
            var o = Build.Add<ObjectiveCompleted>("Objective" + i, t);
            o.labelQtde = Build.Add<TextMeshProUGUI>("labelQtde", o.transform);
            return o;
        }).ToArray();

        // The object is named formOutOfMoves, which is the name Show prints. The out-of-moves and
        // out-of-time dialogs share the names btBuy, btRestart and btMap, and Click tells them
        // apart only by which dialog is topmost.
        ui.formNoMovesLeft = Build.Dialog("formOutOfMoves", canvas);
        var moves = ui.formNoMovesLeft.gameObject.AddComponent<formOutOfMoves>();
        moves.btBuy = (RectTransform)Build.Button("btBuy", moves.transform, moves.Buy).transform;
        moves.NeedMoreCoins = (RectTransform)Build.Obj("NeedMoreCoins", moves.transform, false).transform;
        moves.labelNeedMoreCoins = Build.Add<TextMeshProUGUI>("labelNeedMoreCoins", moves.NeedMoreCoins);
        Build.Button("btRestart", moves.transform, ui.RestartLevel);
        Build.Button("btMap", moves.transform, ui.BackToMap);

        ui.formTimeOver = Build.Dialog("formOutOfTime", canvas);
        var time = ui.formTimeOver.gameObject.AddComponent<formOutOfTime>();
        time.btBuy = (RectTransform)Build.Button("btBuy", time.transform, time.Buy).transform;
        time.NeedMoreCoins = (RectTransform)Build.Obj("NeedMoreCoins", time.transform, false).transform;
        time.labelNeedMoreCoins = Build.Add<TextMeshProUGUI>("labelNeedMoreCoins", time.NeedMoreCoins);
        Build.Button("btRestart", time.transform, ui.RestartLevel);
        Build.Button("btMap", time.transform, ui.BackToMap);

        ui.formEvilForces = Build.Dialog("formEvilForces", canvas);
        ui.formHelpBonusPowerUpCasual = Build.Dialog("formHelpBonusPowerUpCasual", canvas);
        ui.formHelpBonusPowerUpExpert = Build.Dialog("formHelpBonusPowerUpExpert", canvas);
        // These three dialogs only inform, and their btOk button closes them.
        foreach (var d in new[] { ui.formEvilForces, ui.formHelpBonusPowerUpCasual, ui.formHelpBonusPowerUpExpert })
            d.OkButton = Build.Button("btOk", d.transform, d.CloseDialog);

        // The help panel: the panel itself is its close button; the first help has its own button and background.
        var help = Build.Dialog("formHelp", canvas);
        ui.formHelp = help.gameObject.AddComponent<formHelp>();
        ui.formHelp.labelText = Build.Add<TextMeshProUGUI>("labelText", help.transform);
        // The dialog root is itself a Button, so "click formHelp" closes the help panel.
        help.gameObject.AddComponent<Button>().onClick.AddListener(ui.formHelp.Close);
        ui.formHelp.ShowHelp = Build.Button("ShowHelp", help.transform, ui.formHelp.Close);
        ui.formHelp.BackgroudFirst = Build.Add<Image>("BackgroudFirst", help.transform);

        var unlocked = Build.Dialog("formPowerUpUnlocked", canvas);
        ui.formPowerUpUnlocked = unlocked.gameObject.AddComponent<PowerUpUnlocked>();
        ui.formPowerUpUnlocked.labelText = Build.Add<TextMeshProUGUI>("labelText", unlocked.transform);
        ui.formPowerUpUnlocked.Arrow = HelpArrow("Arrow", unlocked.transform);
        unlocked.OkButton = Build.Button("btOk", unlocked.transform, ui.formPowerUpUnlocked.Close);
    }

    static ArrowHelp HelpArrow(string name, Transform parent)
    {
        // The arrow object is created with an Image, and its ArrowHelp component is returned for
        // the caller to store.
        var arrow = Build.Obj(name, parent, false);
        arrow.AddComponent<Image>();
        return arrow.AddComponent<ArrowHelp>();
    }

    // The board input: a click on a cell, or a press on one cell dragged to another, at the cells' positions.
    static void Tap(int col, int row)
    {
        // Tap and swap wait for input like the Exec commands, and then step frames themselves.
        Host.WaitForInput();
        // The cell's world position is used directly as the pointer position.
        Input.mousePosition = CellPoint(col, row);
        // Press and release fall in two separate stepped frames.
        Input.SetMouseButton(0, true);
        EngineLoop.Step();
        Input.SetMouseButton(0, false);
        EngineLoop.Step();
        // After the release, waits for the board to come to rest.
        BoardSettle();
    }

    static void Swap(int col1, int row1, int col2, int row2)
    {
        Host.WaitForInput();
        // First frame: the button goes down on the first cell.
        Input.mousePosition = CellPoint(col1, row1);
        Input.SetMouseButton(0, true);
        EngineLoop.Step();
        // Second frame: the pointer is on the second cell with the button still held. Third frame:
        // the button is released.
        Input.mousePosition = CellPoint(col2, row2);
        EngineLoop.Step();
        Input.SetMouseButton(0, false);
        EngineLoop.Step();
        BoardSettle();
    }

    static Vector3 CellPoint(int col, int row)
    {
        // A missing board and a null tab both end in the same "no cell" error.
        var tab = Board.board ? Board.board.BoardTabinColunaLinha(col, row) : null;
        if (tab == null) throw new ArgumentException("no cell " + col + " " + row + " on the board");
        return tab.transform.position;
    }

    // The pointer leaves the board, and the player waits until nothing on it moves or dies any more (at most 10 s).
    static void BoardSettle()
    {
        // The pointer is parked at (-5000, -5000), off every cell, before the wait.
        Input.mousePosition = new Vector3(-5000, -5000, 0);
        // Steps at most 600 frames. The loop stops early when the host has finished, the board is
        // gone, or all of these hold together: the three tick counters are above 0.5,
        // EstaTudoRealmenteParado is true and no tab reports PodeCairAqui.
        for (int i = 0; i < 600 && !Host.Finished && Board.board && !(Board.board.ParadoTickCount > 0.5f && Board.board.LastMovementTickCount > 0.5f
                 && Board.board.LastSpawnTickCount > 0.5f && Board.board.EstaTudoRealmenteParado() && !Board.board.Tabs.Cast<BoardTab>().Any(t => t.PodeCairAqui())); i++)
            EngineLoop.Step();
    }

    // On a board: level, mode, score, moves or time, objectives, the hint arrow and the grid.
    static void ShowBoard()
    {
        var board = Board.board;
        // Prints nothing outside the "level" scene, or when there is no board, no tabs or no
        // current player.
        if (SceneManager.GetActiveScene().name != "level" || !board || board.Tabs == null || Main.main.Player == null) return;
        var save = Main.main.Player.SaveData;
        var stats = board.Statistics;
        // In timed mode, prints whole seconds played against the limit, as in "time 42 of 90 s".
        // Otherwise it prints moves made against the move limit.
        var limit = save.GameMode == GameMode.gmTimed
            ? "time " + (int)stats.TimePlaying + " of " + board.Info.TimeLimit + " s"
            : "moves " + stats.Movements + " of " + board.Info.MovementsLimit;
        Console.WriteLine("  board: level " + save.Level + " (" + save.GameMode + ", " + save.Difficulty + "), " + board.Status + ", score " + stats.Score + ", " + limit + ", gold " + save.Gold);
        // Reads every public field of BoardObjectives as a BoardObjective and lists those with a
        // quantity above zero and LevelObjective set. Token fields are labelled by spriteId. The
        // completed count is capped, so 7 done of 5 prints "5/5". Level items are appended the
        // same way.
        var goals = typeof(BoardObjectives).GetFields().Select(f => (name: f.Name, o: (BoardObjective)f.GetValue(board.Objectives)))
            .Where(g => g.o.Qtde > 0 && g.o.LevelObjective).Select(g => (g.name.StartsWith("Token") ? g.o.spriteId : g.name) + " " + Math.Min(g.o.QtdeCompleted, g.o.Qtde) + "/" + g.o.Qtde)
            .Concat(board.LevelItems.Items.Where(i => i.Qtde > 0).Select(i => i.Item + " " + Math.Min(i.QtdeCompleted, i.Qtde) + "/" + i.Qtde));
        Console.WriteLine("  objectives: " + string.Join(", ", goals));
        // The result line appears only while the completed dialog's own object is active.
        if (LevelInterface.instance && LevelInterface.instance.formLevelCompleted.gameObject.activeSelf)
            Console.WriteLine("  result: " + stats.Stars + " stars, " + stats.MovementsOnLevelCompleted + " moves, " + stats.TimeOnLevelCompleted + " s");
        if (board.TokenTouch1 && board.TokenTouch1.AnexadoEm)
            Console.WriteLine("  selected: cell " + board.TokenTouch1.AnexadoEm.Coluna + " " + board.TokenTouch1.AnexadoEm.Linha);
        var arrow = HintArrow.instance;
        if (arrow && arrow.gameObject.activeInHierarchy)
        {
            // The arrow's position in board space, divided by the tab width, is in column units.
            var p = board.transform.InverseTransformPoint(arrow.transform.position) / board.Info.TabWidth;
            var d = arrow.Direction;
            // For a Left arrow x is rounded up, for a Right arrow down, each with 0.01 slack
            // against float error; otherwise x is rounded to the nearest. Example: p.x = 3.5 gives
            // column 3 for Right and 4 for Left.
            int col = d == HintArrowDirection.Left ? Mathf.CeilToInt(p.x - 0.01f) : d == HintArrowDirection.Right ? Mathf.FloorToInt(p.x + 0.01f) : Mathf.RoundToInt(p.x);
            float y = p.y * board.Info.TabWidth / board.Info.TabHeight;
            // Rows count down from 13 in tab-height units. Up floors and Down ceils. Example: an
            // Up arrow with y = 9.5 gives floor(9.51) = 9, so row 4.
            int row = 13 - (d == HintArrowDirection.Up ? Mathf.FloorToInt(y + 0.01f) : d == HintArrowDirection.Down ? Mathf.CeilToInt(y - 0.01f) : Mathf.RoundToInt(y));
            Console.WriteLine("  hint: move cell " + col + " " + row + " " + d);
        }
        Console.WriteLine("  grid (1-5 tokens, G gate, R rock, M metal, I imp, K key, L lock, C level item, B big rock, P power-up, # chain, * ice, $ gold tile, . empty):");
        // The outer ring of cells is never part of the playfield.
        var cols = Enumerable.Range(1, board.Info.TotalColunas - 2).ToList();
        // A header of column numbers, each padded to three characters. With 10 total columns it
        // shows 1 to 8.
        Console.WriteLine("     " + string.Concat(cols.Select(c => c.ToString().PadLeft(3))));
        // Rows 1 to TotalLinhas - 2 are printed. Tabs is indexed as [column, row].
        for (int row = 1; row < board.Info.TotalLinhas - 1; row++)
        {
            var cells = cols.Select(col => Cell(board.Tabs[col, row]).PadLeft(3));
            Console.WriteLine("  " + row.ToString().PadLeft(3) + string.Concat(cells));
        }
    }

    static string Cell(BoardTab tab)
    {
        // A missing, invisible or locked cell prints as blank padding.
        if (tab == null || tab.IsInvisibleOrLocked()) return "";
        var token = tab.Token;
        string s = ".";
        if (token)
            switch (token.Info.TipoToken)
            {
                // Ordinary tokens print their numeric TokenID.
                case TipoToken.Token: s = token.TokenID.ToString(); break;
                case TipoToken.Gate: s = "G"; break;
                case TipoToken.Rock: s = "R"; break;
                case TipoToken.Metal: s = "M"; break;
                case TipoToken.Imp: s = "I"; break;
                case TipoToken.LevelItem: s = "C"; break;
                default:
                    var k = token.Info.TipoToken;
                    // These are ranges of enum values, so every TipoToken declared between the
                    // named bounds counts. A type outside every case prints "?".
                    s = k >= TipoToken.Key1 && k <= TipoToken.Key4 ? "K" : k >= TipoToken.Lock1 && k <= TipoToken.Lock4 ? "L"
                      : k >= TipoToken.PowerUp01 && k <= TipoToken.PowerUp03B ? "P" : k >= TipoToken.Bigrock_01 && k <= TipoToken.Bigrock_08 ? "B" : "?";
                    break;
            }
        // Obstacle and gold suffixes stack. A chained token 1 on a gold tile prints "1#$", and an
        // empty gold tile prints ".$".
        if (token && token.PresoPattern == TabObstacle.Chain) s += "#";
        if (token && token.PresoPattern == TabObstacle.Ice) s += "*";
        if (token && token.PresoPattern == TabObstacle.BigRock) s += "B";
        if (tab.GoldTile > 0) s += "$";
        return s;
    }
}
