/*
 * Turns the current board into a JSON level file and rebuilds the board from one. BoardSaveLoad
 * gathers the board's info, configuration, objectives and level items, plus one BoardTabSave for
 * each visible tab. Save writes them through JsonUtility as UTF-8. Load reads either the editor's
 * save folder or a Resources text asset and copies the top-level sections onto Board.board.
 * FinishLoading then clears the old grid, spawns a fresh pooled tab for every cell and lets each
 * saved record overwrite its cell.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PathologicalGames;
using UnityEngine;

[Serializable]
public class BoardTabSave
{
    public int Coluna;
    public bool EmptyAtStart;
    public int Linha;
    public bool NoSpawn;
    public TabObstacle PresoPattern;
    public TipoToken TipoToken;
    public int TokenSpecial;
    public int TokenSpecial2;
    public int Locked;
    public bool TokenFixo;
    public string Token = "";

    public BoardTabSave()
    {
    }

    /// <summary>
    /// Snapshots one tab. Token stays empty unless the tab holds a Token (tokenSprite name) or a
    /// LevelItem with an item sprite (ItemSprite name). The tab's gold value is kept in
    /// TokenSpecial.
    /// </summary>
    public BoardTabSave(BoardTab _tab)
    {
        Linha = _tab.Linha;
        Coluna = _tab.Coluna;
        NoSpawn = _tab.NoSpawn;
        EmptyAtStart = _tab.Emptyatstart;
        TokenSpecial = _tab.GoldTile;
        Locked = _tab.Locked;
        if (_tab.Token)
        {
            TipoToken = _tab.Token.Info.TipoToken;
            if (TipoToken == TipoToken.Token)
                Token = _tab.Token.tokenSprite.sprite.name;
            if (TipoToken == TipoToken.LevelItem && _tab.Token.ItemSprite.sprite)
                Token = _tab.Token.ItemSprite.sprite.name;

            PresoPattern = _tab.Token.PresoPattern;
            TokenFixo = _tab.Token.TokenFixo;
        }
    }

    public void Load(BoardTab _tab)
    {
        _tab.Linha = Linha;
        _tab.Coluna = Coluna;
        _tab.NoSpawn = NoSpawn;
        _tab.Emptyatstart = EmptyAtStart;
        _tab.Locked = Locked;
        // Outside the editor, a gold tile the player already collected is loaded as plain. The key
        // is "Level_Coluna_Linha": level 12, column 3, row 5 gives "12_3_5". This also zeroes the
        // record's own TokenSpecial.
        if (!Board.board.EditorMode && TokenSpecial > 0 && Main.main.Player.SaveData.GoldCollected.Contains(
                Main.main.Player.SaveData.Level + "_" + Coluna + "_" + Linha))
            TokenSpecial = 0;

        _tab.GoldTile = TokenSpecial;

        // The record itself goes to Init, after every field above is set, so Init sees the final
        // GoldTile.
        _tab.Init(Board.board, this);
    }
}

public class BoardSaveLoad
{
    public List<BoardTabSave> BoardTabs;
    public BoardConfiguration Configuration;
    public BoardInfo Info;
    public BoardObjectives Objetives;
    public BoardLevelItems LevelItems;

    public BoardSaveLoad()
    {
    }

    /// <summary>
    /// Only visible tabs are stored. On load, any other cell keeps the default state FinishLoading
    /// gives it.
    /// </summary>
    public BoardSaveLoad(Board _board)
    {
        Info = _board.Info;
        Configuration = _board.Configuration;
        Objetives = _board.Objectives;
        LevelItems = _board.LevelItems;
        BoardTabs = new List<BoardTabSave>();

        foreach (BoardTab tab in _board.Tabs)
        {
            if (tab.Visible) BoardTabs.Add(new BoardTabSave(tab));
        }
    }

    public void Save()
    {
        // Zero-pads the level to three digits and adds "e" for expert. Level 7 expert gives
        // "levels/007e.txt", and level 120 gives "levels/120.txt".
        string path = Path.Combine(Main.main.SaveFolder, "levels/") + (Info.Level < 10 ? "00" : Info.Level < 100 ? "0" : "") + Info.Level +
                      (Info.Expert ? "e" : "") + ".txt";

        string dataAsJson = JsonUtility.ToJson(this);
        byte[] bytes = Encoding.UTF8.GetBytes(dataAsJson);
        File.WriteAllBytes(path,  bytes);
    }

    static public bool Load(int _level, bool Expert)
    {
        // The editor reads from the save folder the name Save writes ("NNN.txt", "NNNe.txt" for
        // expert). Otherwise the path is a Resources path with no extension and no expert suffix,
        // so there the Expert argument never changes which file is read.
        string path = Main.main.Config.LevelEditor ? string.Format("{0}{1}{2}{3}.txt", Path.Combine(Main.main.SaveFolder, "levels/"), _level < 10 ? "00" : _level < 100 ? "0" : "", _level, Expert ? "e" : "") : string.Format("Levels/{0}{1}", _level < 10 ? "00" : _level < 100 ? "0" : "", _level);

        byte[] levelData = null;
        if (Main.main.Config.LevelEditor)
        {
            if (!File.Exists(path)) return false;
            levelData = File.ReadAllBytes(path);
        }
        else
        {
            var levelfile = Resources.Load(path, typeof(TextAsset)) as TextAsset;
            if (levelfile != null) levelData = levelfile.bytes;
        }

        if (levelData == null) return false;

        BoardSaveLoad BSL = JsonUtility.FromJson<BoardSaveLoad>(Encoding.UTF8.GetString(levelData, 0, levelData.Length));

        // Replaces the board's sections wholesale. A file with no LevelItems gets an empty set
        // rather than null.
        Board.board.Info = BSL.Info;
        Board.board.Configuration = BSL.Configuration;
        Board.board.Objectives = BSL.Objetives;
        Board.board.LevelItems = BSL.LevelItems ?? new BoardLevelItems();
        // The caller's flag wins over whatever Expert value the file held.
        Board.board.Info.Expert = Expert;

        BSL.FinishLoading();

        if (Board.board.EditorMode && Board.board.Editor) Board.board.Editor.LoadAvailableTokens();

        return true;
    }

    public void FinishLoading()
    {
        // The previous grid and tokens must go back to the pool before the Tabs array is replaced,
        // or they would be lost while still spawned.
        ClearCurrentBoard();

        Board.board.Tabs = new BoardTab[Info.TotalColunas, Info.TotalLinhas];

        // Every cell of the TotalColunas × TotalLinhas grid gets a default tab first, so cells
        // with no saved record still exist.
        for (int i = 0; i <= Info.TotalColunas - 1; i++)
        for (int k = 0; k <= Info.TotalLinhas - 1; k++)
        {
            var tabScript = PoolManager.Pools["BoardItems"].Spawn("Tab").GetComponent<BoardTab>();
            tabScript.transform.parent = Board.board.transform;
            tabScript.Init(Board.board, i, k);
            Board.board.Tabs[i, k] = tabScript;
        }

        foreach (var Tab in BoardTabs)
        {
            // Saved coordinates must lie inside the new grid, or the array index throws.
            BoardTab b = Board.board.Tabs[Tab.Coluna, Tab.Linha];
            Tab.Load(b);
        }

        // Borders and background come last because they need every tab already loaded.
        Board.board.CreateBorders();
        Board.board.LoadBackground();
    }

    /// <summary>
    /// Also works when no grid exists yet (Tabs null). Then it only empties the token and item
    /// lists.
    /// </summary>
    static public void ClearCurrentBoard()
    {
        if (Board.board.Tabs != null)
        {
            for (int i = 0; i < Board.board.Tabs.GetLength(0); i++)
            for (int j = 0; j < Board.board.Tabs.GetLength(1); j++)
            {
                BoardTab tb = Board.board.Tabs[i, j];
                // The IsSpawned check keeps a token that was already returned to the pool from
                // being despawned again.
                if (tb.Token)
                    if (PoolManager.Pools["BoardItems"].IsSpawned(tb.Token.transform))
                        PoolManager.Pools["BoardItems"].Despawn(tb.Token.transform);
                PoolManager.Pools["BoardItems"].Despawn(tb.transform);
            }

            Board.board.Tabs = null;
        }

        // Tokens still listed but not attached to a tab are despawned here. Null entries are
        // skipped.
        for (int k = 0; k < Board.board.TokenList.Count; k++)
        {
            var toRemove = Board.board.TokenList[k];
            if (toRemove != null)
                if (PoolManager.Pools["BoardItems"].IsSpawned(toRemove.transform))
                    PoolManager.Pools["BoardItems"].Despawn(toRemove.transform);
        }

        Board.board.TokenList.Clear();
        Board.board.ImpList.Clear();
        Board.board.LevelItemsList.Clear();
    }
}
