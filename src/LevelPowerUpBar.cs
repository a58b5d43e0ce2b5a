/*
 * Each frame, works out which board tokens the selected power-up would hit under the mouse and
 * keeps them in TokensAfetados for other code to read. ActivePowerUp gates the work: while it is
 * null the list and focus are emptied, and while it is set the list is rebuilt only when the
 * hovered token differs from TokenEmFoco. Wand and Hammer grow with the power-up's saved Level (1
 * = target only, 2 adds left/right, 3 adds up/down). Lightning gathers every matching token on the
 * board. A cheat key raises the level of each listed power-up.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;
using DarkTonic;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Barra de powerups
/// </summary>
public class LevelPowerUpBar : MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no check, so the last bar to wake is the one every caller reaches.
    /// </summary>
    public static LevelPowerUpBar instance;
    /// <summary>
    /// Null means nothing selected; Update treats it as the switch for all targeting work.
    /// </summary>
    public LevelPowerUp ActivePowerUp;

    /// <summary>
    /// Rebuilt from scratch on each focus change; with Wand or Hammer at level 3 the order is
    /// above, target, left, right, below, skipping any neighbour that fails its test.
    /// </summary>
    public List<Token> TokensAfetados = new List<Token>();

    public List<LevelPowerUp> LevelPowerUpList = new List<LevelPowerUp>();

    /// <summary>
    /// The hovered token the current list was built for; Update compares it with
    /// Board.board.TokenMouseOver to decide whether to rebuild.
    /// </summary>
    public Token TokenEmFoco;

    public CanvasGroup Help;
    public TextMeshProUGUI HelpDescription;

    /// <summary>
    /// Linear scan that returns the first entry with a matching PowerUp, or null when none is in
    /// the list.
    /// </summary>
    public LevelPowerUp getLevelPowerUp(LevelPowerUps _PowerUp)
    {
        foreach(LevelPowerUp l in LevelPowerUpList)
        {
            if(l.PowerUp == _PowerUp)
            {
                return l;
            }
        }

        return null;
    }

    private void Awake()
    {
        instance = this;
    }

    // Update is called once per frame
    void Update ()
    {
       // Dropping the focus here means that choosing a power-up later makes the hovered token
       // count as changed, so the list is built on that frame.
       if(!ActivePowerUp)
        {
            TokensAfetados.Clear();
            TokenEmFoco = null;
        }

       if(Main.main.IsCheatEnabled())
        {
            // Each press unlocks and shows every listed power-up and steps its level.
            if(Input.GetKeyDown(KeyCode.U))
            {
                foreach(LevelPowerUp pu in LevelPowerUpList)
                {
                    pu.PowerUpSave.Unlocked = true;
                    pu.PowerUpSave.Level += 1;
                    // The level cycles 1, 2, 3, 1; a level of 0 or 3 both become 1 after one
                    // press.
                    if(pu.PowerUpSave.Level > 3)
                    {
                        pu.PowerUpSave.Level = 1;
                    }
                    pu.gameObject.SetActive(true);
                }
            }
        }

        // Skipping unchanged hovers means the neighbour checks and the full-board scan run once
        // per mouse move onto a new token, not every frame.
        if (Board.board.TokenMouseOver != TokenEmFoco)
        {
            if(ActivePowerUp)
            {
                // Cleared before the rebuild, so hovering off the board (null focus) or onto an
                // invalid target leaves an empty list.
                TokensAfetados.Clear();
                // The focus is cleared while no power-up is active, so on activation the hovered
                // token is read afresh.
                TokenEmFoco = Board.board.TokenMouseOver;

                if (TokenEmFoco)
                {
                    switch (ActivePowerUp.PowerUp)
                    {
                        case LevelPowerUps.Wand:
                            {
                                // Wand only takes plain tokens with no trap pattern; the same test
                                // is applied to each neighbour, and off-board cells come back null
                                // and are skipped.
                                if (TokenEmFoco.Info.TipoToken == TipoToken.Token && TokenEmFoco.PresoPattern == TabObstacle.None)
                                {
                                    TokensAfetados.Add(TokenEmFoco);

                                    // Coluna - 1 and Coluna + 1 on the same Linha are the left and
                                    // right neighbours.
                                    if (ActivePowerUp.PowerUpSave.Level >= 2)
                                    {
                                        // Lb->La
                                        Token T = Board.board.BoardTokenInColunaLinha(TokenEmFoco.AnexadoEm.Coluna - 1, TokenEmFoco.AnexadoEm.Linha);
                                        if (T != null && T.Info.TipoToken == TipoToken.Token && T.PresoPattern == TabObstacle.None)
                                        {
                                            TokensAfetados.Add(T);
                                        }

                                        // Lb->Ld
                                        T = Board.board.BoardTokenInColunaLinha(TokenEmFoco.AnexadoEm.Coluna + 1, TokenEmFoco.AnexadoEm.Linha);
                                        if (T != null && T.Info.TipoToken == TipoToken.Token && T.PresoPattern == TabObstacle.None)
                                        {
                                            TokensAfetados.Add(T);
                                        }
                                    }

                                    // Linha - 1 is inserted at the front and Linha + 1 appended,
                                    // so with all neighbours valid the list reads above, target,
                                    // left, right, below.
                                    if (ActivePowerUp.PowerUpSave.Level >= 3)
                                    {
                                        // Lb->Lc
                                        Token T = Board.board.BoardTokenInColunaLinha(TokenEmFoco.AnexadoEm.Coluna, TokenEmFoco.AnexadoEm.Linha - 1);
                                        if (T != null && T.Info.TipoToken == TipoToken.Token && T.PresoPattern == TabObstacle.None)
                                        {
                                            TokensAfetados.Insert(0, T);
                                        }

                                        // Lb->Le
                                        T = Board.board.BoardTokenInColunaLinha(TokenEmFoco.AnexadoEm.Coluna, TokenEmFoco.AnexadoEm.Linha + 1);
                                        if (T != null && T.Info.TipoToken == TipoToken.Token && T.PresoPattern == TabObstacle.None)
                                        {
                                            TokensAfetados.Add(T);
                                        }
                                    }
                                }
                                break;
                            }
                        case LevelPowerUps.Hammer:
                            {
                                // Hammer targets only obstacles: rock, gate, metal, chain or ice
                                // patterns, or any type from Bigrock_01 to Bigrock_08 in enum order.
                                if (TokenEmFoco.Info.TipoToken == TipoToken.Rock || 
                                    TokenEmFoco.Info.TipoToken == TipoToken.Gate || 
                                    TokenEmFoco.Info.TipoToken == TipoToken.Metal ||
                                    TokenEmFoco.PresoPattern == TabObstacle.Chain || TokenEmFoco.PresoPattern == TabObstacle.Ice ||
                                    (TokenEmFoco.Info.TipoToken >= TipoToken.Bigrock_01 && TokenEmFoco.Info.TipoToken <= TipoToken.Bigrock_08))
                                {                                  
                                    TokensAfetados.Add(TokenEmFoco);

                                    // Neighbours use a narrower test than the target: only rock,
                                    // gate or the Bigrock range are added, so metal, chained or
                                    // iced neighbours are left out.
                                    if (ActivePowerUp.PowerUpSave.Level >= 2)
                                    {
                                        // Lb->La
                                        Token T = Board.board.BoardTokenInColunaLinha(TokenEmFoco.AnexadoEm.Coluna - 1, TokenEmFoco.AnexadoEm.Linha);
                                        if (T != null)
                                        {
                                            if (T.Info.TipoToken == TipoToken.Rock ||
                                                 T.Info.TipoToken == TipoToken.Gate ||
                                                (T.Info.TipoToken >= TipoToken.Bigrock_01 && T.Info.TipoToken <= TipoToken.Bigrock_08))
                                            {
                                                TokensAfetados.Add(T);
                                            }
                                        }

                                        // Lb->Ld
                                        T = Board.board.BoardTokenInColunaLinha(TokenEmFoco.AnexadoEm.Coluna + 1, TokenEmFoco.AnexadoEm.Linha);
                                        if (T != null)
                                        {
                                            if (T.Info.TipoToken == TipoToken.Rock ||
                                                 T.Info.TipoToken == TipoToken.Gate ||
                                                (T.Info.TipoToken >= TipoToken.Bigrock_01 && T.Info.TipoToken <= TipoToken.Bigrock_08))
                                            {
                                                TokensAfetados.Add(T);
                                            }
                                        }
                                    }

                                    if (ActivePowerUp.PowerUpSave.Level >= 3)
                                    {
                                        // Lb->Lc
                                        Token T = Board.board.BoardTokenInColunaLinha(TokenEmFoco.AnexadoEm.Coluna, TokenEmFoco.AnexadoEm.Linha - 1);
                                        if (T != null)
                                        {
                                            if (T.Info.TipoToken == TipoToken.Rock ||
                                                 T.Info.TipoToken == TipoToken.Gate ||
                                                (T.Info.TipoToken >= TipoToken.Bigrock_01 && T.Info.TipoToken <= TipoToken.Bigrock_08))
                                            {
                                                TokensAfetados.Insert(0, T);
                                            }
                                        }

                                        // Lb->Le
                                        T = Board.board.BoardTokenInColunaLinha(TokenEmFoco.AnexadoEm.Coluna, TokenEmFoco.AnexadoEm.Linha + 1);
                                        if (T != null)
                                        {
                                            if (T.Info.TipoToken == TipoToken.Rock ||
                                                T.Info.TipoToken == TipoToken.Gate ||
                                               (T.Info.TipoToken >= TipoToken.Bigrock_01 && T.Info.TipoToken <= TipoToken.Bigrock_08))
                                            {
                                                TokensAfetados.Add(T);
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        case LevelPowerUps.Lightning:
                            {
                                // Lightning starts only from a plain, untrapped token and then
                                // collects all tokens sharing its TokenID.
                                if (TokenEmFoco.Info.TipoToken == TipoToken.Token && TokenEmFoco.PresoPattern == TabObstacle.None)
                                {
                                    // Reunir todos que batem e mais o token principal
                                    BoardTab[,] Tabuleiro = Board.board.Tabs;
                                    // GetUpperBound gives the last index, not a count, which is
                                    // why both loops use <= and reach the last row and column.
                                    int numLinhasTab = Tabuleiro.GetUpperBound(0);    // numero de linhas e colunas do tabuleiro
                                    int numColunasTab = Tabuleiro.GetUpperBound(1);
                                    for (int x = Tabuleiro.GetLowerBound(0); x <= numLinhasTab; x++)
                                    {
                                        for (int y = Tabuleiro.GetLowerBound(1); y <= numColunasTab; y++)
                                        {
                                            BoardTab Tb = Tabuleiro[x, y];
                                            // Cells that are invisible or locked, empty, or hold a
                                            // non-plain token of the same ID are skipped.
                                            if (!Tb.IsInvisibleOrLocked() && Tb.Token != null && Tb.Token.TokenID == TokenEmFoco.TokenID && Tb.Token.Info.TipoToken == TipoToken.Token)
                                            {
                                                TokensAfetados.Add(Tb.Token);
                                            }
                                        }
                                    }

                                    // The seed is the whole seconds of Time.time, so two builds
                                    // within the same second produce the same order.
                                    GameUtils.Shuffle(TokensAfetados, new System.Random((int)Time.time));

                                    // The focus token is normally found by the scan; it is
                                    // appended only if its own cell was skipped, so it is listed
                                    // exactly once.
                                    if (!TokensAfetados.Contains(TokenEmFoco))
                                    {
                                        TokensAfetados.Add(TokenEmFoco);
                                    }
                                }
                                break;
                            }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same first-match-or-null lookup as getLevelPowerUp; PowerUpUnlocked.Show uses it to locate a
    /// power-up's button.
    /// </summary>
    public LevelPowerUp GetPowerUp(LevelPowerUps powerup)
    {
        foreach (LevelPowerUp up in LevelPowerUpList)
        {
            if (up.PowerUp == powerup)
            {
                return up;
            }
        }
        return null;
    }
}
