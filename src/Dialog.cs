/*
 * Holds a dialog's overlay images, buttons, focus target and show settings, and passes closing to
 * the static Dialogs class.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Dialog : MonoBehaviour
{
    [Header("Editor")]
    public Image Black;
    public Image Black2;
    public Button EscapeButton;
    public Button OkButton;
    public Selectable FocusOnShow;
    
    [Header("Runtime")]
    public ShowDialogEffect ShowEffect;
    public float BlackAlpha = 0.7f;

    public Action OnShow;

    public void CloseDialog()
    {
        // Passes this instance so Dialogs knows which dialog to close.
        Dialogs.CloseDialog(this);
    }
}
