// The power-up bar's input on the level scene: dragging a bar power-up onto a board cell, pressing one (the
// whirlwind), and the show lines for the bar and for each obstacle's stage.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    static void RegisterPowerUps()
    {
        Host.MoreCommands["drag"] = args => DragPowerUp(args[0], int.Parse(args[1]), int.Parse(args[2]));
        Host.MoreCommands["powerup"] = args => PressPowerUp(args[0]);
        Host.ShowHooks.Add(ShowPowerUpBar);
    }

    static LevelPowerUp BarSlot(string name)
    {
        var kind = (LevelPowerUps)Enum.Parse(typeof(LevelPowerUps), name, true);
        return UnityEngine.Object.FindObjectsOfType<LevelPowerUp>().FirstOrDefault(p => p.PowerUp == kind)
               ?? throw new ArgumentException("no power-up " + name + " on the bar");
    }

    static PointerEventData Pointer() { return new PointerEventData(EventSystem.current) { position = Input.mousePosition }; }

    // A press on the slot (the pointer over the bar, off the board), then released without a drag.
    static void PressPowerUp(string name)
    {
        Host.WaitForInput();
        var slot = BarSlot(name);
        Input.mousePosition = new Vector3(-5000, -5000, 0);
        EventSystem.PointerOverUI = true;
        Input.SetMouseButton(0, true);
        slot.OnPointerDown(Pointer());
        EngineLoop.Step();
        Input.SetMouseButton(0, false);
        EventSystem.PointerOverUI = false;
        EngineLoop.Step();
        WaitPowerUp(slot);
    }

    // Pressed on the slot, dragged over the board to the cell (the board marks the tokens it would hit), released there.
    static void DragPowerUp(string name, int col, int row)
    {
        Host.WaitForInput();
        var slot = BarSlot(name);
        var target = CellPoint(col, row);
        Input.mousePosition = new Vector3(-5000, -5000, 0);
        EventSystem.PointerOverUI = true;
        Input.SetMouseButton(0, true);
        slot.OnPointerDown(Pointer());
        slot.OnBeginDrag(Pointer());
        EngineLoop.Step();
        EventSystem.PointerOverUI = false;
        Input.mousePosition = target;
        slot.OnDrag(Pointer());
        EngineLoop.Step();
        EngineLoop.Step();
        Input.SetMouseButton(0, false);
        slot.OnEndDrag(Pointer());
        EngineLoop.Step();
        WaitPowerUp(slot);
    }

    // The player waits while the power-up plays out (its coroutine) and the board settles.
    static void WaitPowerUp(LevelPowerUp slot)
    {
        var busy = typeof(LevelPowerUp).GetField("UsingPowerUp", BindingFlags.Instance | BindingFlags.NonPublic);
        for (int i = 0; i < 1200 && !Host.Finished && slot && ((bool)busy.GetValue(slot) || slot.FazFuracaoQuandoTiverTudoParado); i++) EngineLoop.Step();
        Host.WaitForInput();
        BoardSettle();
    }

    static string ObstacleStage(Token t)
    {
        var k = t.Info.TipoToken;
        if (t.PresoPattern == TabObstacle.Chain || t.PresoPattern == TabObstacle.Ice) return t.Obstacle.sprite.name;
        if (k >= TipoToken.Bigrock_01 && k <= TipoToken.Bigrock_08) return t.Rock.sprite.name;
        return k == TipoToken.Rock || k == TipoToken.Metal || k == TipoToken.Gate ? t.tokenSprite.sprite.name : null;
    }

    // The bar: each power-up, locked or unlocked, with its charge and level.
    static void ShowPowerUpBar()
    {
        var bar = LevelPowerUpBar.instance;
        if (SceneManager.GetActiveScene().name != "level" || !bar || Main.main.Player == null) return;
        Console.WriteLine("  power-ups: " + string.Join(", ", bar.LevelPowerUpList.Where(p => p && p.PowerUpSave != null).Select(p =>
            p.PowerUp + (p.PowerUpSave.Unlocked ? " " + Math.Min(p.PowerUpSave.Tokens, p.TokensToUnlock) + "/" + p.TokensToUnlock + (p.ReadyForUse ? " ready" : "") + " (level " + p.PowerUpSave.Level + ")" : " locked"))));
        // Each obstacle's stage: the sprite it shows now (rock_02, metal_03, ice_02, bigrock_04_2...).
        var stages = Board.board.TokenList.Where(t => t && t.AnexadoEm && !t.AnexadoEm.IsInvisibleOrLocked() && ObstacleStage(t) != null)
            .OrderBy(t => t.AnexadoEm.Linha).ThenBy(t => t.AnexadoEm.Coluna).Select(t => ObstacleStage(t) + " at " + t.AnexadoEm.Coluna + " " + t.AnexadoEm.Linha).ToList();
        if (stages.Count > 0) Console.WriteLine("  obstacles: " + string.Join(", ", stages));
    }
}
