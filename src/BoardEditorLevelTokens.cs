/*
 * Shows the board's available tokens in six fixed image slots. Each slot gets the sprite whose
 * name matches its token string. Slots with no token are hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class BoardEditorLevelTokens
{
    public List<Sprite> TokenSprites = new List<Sprite>();
    public Image Token1;
    public Image Token2;
    public Image Token3;
    public Image Token4;
    public Image Token5;
    public Image Token6;

    /// <summary>
    /// Slot n shows AvailableTokens[n-1] when the list is long enough and is hidden otherwise. With
    /// four tokens, slots 1–4 are shown and slots 5–6 are hidden, and any tokens past the sixth are
    /// ignored.
    /// </summary>
    public void Update()
    {
        if (Board.board.Info.AvailableTokens.Count >= 1)
        {
            UpdateToken(Token1, Board.board.Info.AvailableTokens[0]);
        }
        else
        {
            Token1.gameObject.SetActive(false);
        }

        if (Board.board.Info.AvailableTokens.Count >= 2)
        {
            UpdateToken(Token2, Board.board.Info.AvailableTokens[1]);
        }
        else
        {
            Token2.gameObject.SetActive(false);
        }

        if (Board.board.Info.AvailableTokens.Count >= 3)
        {
            UpdateToken(Token3, Board.board.Info.AvailableTokens[2]);
        }
        else
        {
            Token3.gameObject.SetActive(false);
        }

        if (Board.board.Info.AvailableTokens.Count >= 4)
        {
            UpdateToken(Token4, Board.board.Info.AvailableTokens[3]);
        }
        else
        {
            Token4.gameObject.SetActive(false);
        }

        if (Board.board.Info.AvailableTokens.Count >= 5)
        {
            UpdateToken(Token5, Board.board.Info.AvailableTokens[4]);
        }
        else
        {
            Token5.gameObject.SetActive(false);
        }

        if (Board.board.Info.AvailableTokens.Count >= 6)
        {
            UpdateToken(Token6, Board.board.Info.AvailableTokens[5]);
        }
        else
        {
            Token6.gameObject.SetActive(false);
        }
    }

    private void UpdateToken(Image token, string _token)
    {
        token.gameObject.SetActive(true);
        foreach (Sprite sprite in TokenSprites)
        {
            if (sprite.name == _token)
            {
                token.sprite = sprite;
                return;
            }
        }
    }
}
