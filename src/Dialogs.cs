/*
 * Shows and closes modal dialogs with a fade, scale or slide, a delayed dark overlay and a sound.
 * Open dialogs are kept in the shared Modals list in the order they were opened. A dialog's
 * ShowEffect is recorded at show time so that CloseDialog can play the matching exit animation.
 * When a closing fade ends, focus goes back to the last dialog still in the list.
 */
using DarkTonic.MasterAudio;
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public static class Dialogs

{

    /// <summary>
    /// Open dialogs in opening order; the last entry is treated as the topmost when focus is
    /// restored.
    /// </summary>
    public static List<Dialog> Modals = new List<Dialog>();

    public static void ShowDialog(GameObject _dialog)
    {
        Dialogs.ShowDialog(_dialog.GetComponent<Dialog>());
    }

    public static void ShowDialog(RectTransform _dialog)
    {
        Dialogs.ShowDialog(_dialog.GetComponent<Dialog>());
    }

    public static void ShowDialog(Dialog _dialog, float Delay = 0f, ShowDialogEffect Effect = ShowDialogEffect.Fade, Action _OnShow = null)
    {
        // A dialog that is already open is ignored, so calling this twice neither duplicates the
        // entry nor replays the animation.
        if (!Modals.Contains(_dialog))
        {
            Modals.Add(_dialog);
            _dialog.gameObject.SetActive(true);
            // Stored on the dialog so the tween callbacks run it after the entry animation has
            // finished.
            _dialog.OnShow = _OnShow;
            if (_dialog.FocusOnShow != null)
            {
                _dialog.FocusOnShow.Select();
            }
            MasterAudio.PlaySound("sfx-frame-show", 1f, null, Delay);

            switch (Effect)

            {

                case ShowDialogEffect.Fade:

                    // With a CanvasGroup the dialog fades from alpha 0; without one it grows from
                    // zero scale instead. Both take 0.25 s after the delay.
                    if (_dialog.GetComponent<CanvasGroup>())
                    {
                        _dialog.GetComponent<CanvasGroup>().alpha = 0;
                        _dialog.GetComponent<CanvasGroup>().DOFade(1, 0.25f).SetDelay(Delay).OnComplete(() => _dialog.OnShow?.Invoke());
                    }
                    else
                    {
                        _dialog.transform.localScale = Vector3.zero;
                        _dialog.transform.DOScale(Vector3.one, 0.25f).SetDelay(Delay).OnComplete(() => _dialog.OnShow?.Invoke());
                    }
                    _dialog.ShowEffect = ShowDialogEffect.Fade;

                    break;

                case ShowDialogEffect.Move:

                    _dialog.ShowEffect = ShowDialogEffect.Move;

                    // Moved 1000 units down and then tweened 1000 back up, so it overshoots
                    // slightly (OutBack) and settles where it was placed.
                    _dialog.transform.Translate(0, -1000, 0);

                    _dialog.transform.DOMoveY(1000, 0.25f).SetRelative().SetEase(Ease.OutBack).OnComplete(() => _dialog.OnShow?.Invoke());
                    break;

            }

            if (_dialog.Black != null)
            {
                // The overlay is set to alpha 0 at once and fades to BlackAlpha only 0.5 s after
                // the dialog's delay.
                DOTween.ToAlpha(() => _dialog.Black.color, x => _dialog.Black.color = x, _dialog.BlackAlpha, 0.2f).SetDelay(0.5f + Delay);
                _dialog.Black.color = new Color(_dialog.Black.color.r, _dialog.Black.color.g, _dialog.Black.color.b, 0f);
            }
            if (_dialog.Black2 != null)
            {
                DOTween.ToAlpha(() => _dialog.Black2.color, x => _dialog.Black2.color = x, _dialog.BlackAlpha, 0.2f).SetDelay(0.5f + Delay);
                _dialog.Black2.color = new Color(_dialog.Black2.color.r, _dialog.Black2.color.g, _dialog.Black2.color.b, 0f);
            }
            // 0.7 s is the 0.5 s overlay delay plus its 0.2 s fade; the dialog's own delay is
            // added on top.
            Main.main.SetBlockedUITickCount(0.7f + Delay);
        }
    }

    public static void CloseDialog(GameObject _dialog)
    {
        CloseDialog(_dialog.GetComponent<Dialog>());
    }

    /// <summary>
    /// A dialog that is not in Modals still plays its exit animation.
    /// </summary>
    public static void CloseDialog(Dialog _dialog)
    {
        if (Modals.Contains(_dialog))
        {
            Modals.Remove(_dialog);
        }
        // Only Black is faded out here; Black2 keeps its colour.
        if (_dialog.Black != null)
            DOTween.ToAlpha(() => _dialog.Black.color, x => _dialog.Black.color = x, 0f, 0.2f);

        switch (_dialog.ShowEffect)
        {
            case ShowDialogEffect.Fade:
                MasterAudio.PlaySound("sfx-frame-show");
                if (_dialog.GetComponent<CanvasGroup>())
                {
                    // Waits 0.2 s, fades for 0.5 s, then deactivates the dialog and gives focus to
                    // the dialog now last in Modals, if there is one.
                    _dialog.GetComponent<CanvasGroup>().DOFade(0f, 0.5f).SetDelay(0.2f).OnComplete(() =>
                    {
                        _dialog.gameObject.SetActive(false);
                        if (Modals.Count > 0)
                        {
                            if (Modals.Last().FocusOnShow != null)
                            {
                                Modals.Last().FocusOnShow.Select();
                            }
                        }
                    });
                }
                else
                {
                    _dialog.transform.DOScale(Vector3.zero, 0.25f).SetDelay(0.2f).OnComplete(() =>
                    {
                        _dialog.gameObject.SetActive(false);
                        if (Modals.Count > 0)
                        {
                            if (Modals.Last().FocusOnShow != null)
                            {
                                Modals.Last().FocusOnShow.Select();
                            }
                        }
                    });
                }



                break;

            case ShowDialogEffect.Move:
                MasterAudio.PlaySound("sfx-frame-show");
                _dialog.transform.DOMoveY(-1000, 0.5f).SetRelative().SetEase(Ease.InBack).SetDelay(0.2f).OnComplete(() =>

                {

                    // Moved back up after it has slid away, so its position is the same as before
                    // ShowDialog and the next Move show starts from the right place.
                    _dialog.transform.Translate(0, 1000, 0);

                    _dialog.gameObject.SetActive(false);

                });

                break;

        }
        Main.main.SetBlockedUITickCount(0.7f);
    }

    /// <summary>
    /// Closes every dialog at once with no animation or sound. Entries whose objects have been
    /// destroyed compare equal to null and are skipped.
    /// </summary>
    internal static void CloseModals()
    {
        foreach (var _d in Modals)
        {
            if (_d != null)
            {
                _d.gameObject.SetActive(false);
            }
        }
        Modals.Clear();
    }
}
