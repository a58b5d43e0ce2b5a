using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Painel de ajuda do nivel: mostra os textos das tags e chama onComplete quando fechado
public class formHelp : MonoBehaviour
{
    public TextMeshProUGUI labelText;
    public Button ShowHelp;
    public Image BackgroudFirst;

    [Header("Runtime")]
    // Tokens trazidos para a frente da ajuda (preenchido pelo Token.CombinaCom)
    public List<Token> HelpTokens = new List<Token>();
    Action OnComplete;

    public void Show(string[] tags, float x, float y, Action onComplete)
    {
        OnComplete = onComplete;
        HelpTokens.Clear();
        labelText.text = string.Join("\n", Array.ConvertAll(tags, tag => I2.Loc.LocalizationManager.GetTranslation(tag)));
        GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        Dialogs.ShowDialog(GetComponent<Dialog>());
    }

    // Botao do painel e o ShowHelp (primeira ajuda) fecham a ajuda
    public void Close()
    {
        if (!Dialogs.Modals.Contains(GetComponent<Dialog>()))
            return;

        Dialogs.CloseDialog(GetComponent<Dialog>());
        Action onComplete = OnComplete;
        OnComplete = null;
        onComplete?.Invoke();
        HelpTokens.Clear();
    }
}
