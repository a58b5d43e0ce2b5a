/*
 * Shows an error message: Show writes it to labelText and opens the Dialog on the same object, and
 * CloseError closes that Dialog.
 */
using TMPro;
using UnityEngine;

// Dialogo de erro com uma mensagem
public class formError : MonoBehaviour
{
    public TextMeshProUGUI labelText;

    public void Show(string message)
    {
        labelText.text = message;
        Dialogs.ShowDialog(GetComponent<Dialog>());
    }

    public void CloseError()
    {
        Dialogs.CloseDialog(GetComponent<Dialog>());
    }
}
