/*
 * Plays a queued sequence of character dialog pages over the map. Show resets all state, blocks UI
 * and starts a coroutine that waits 1 second, shows the first page and opens the Dialog panel.
 * Each page is removed from the MapDialogs queue when shown; NextDialog then shows the new head,
 * or calls SkipDialog when the queue is empty. SkipDialog records DialogTag in the save and runs
 * OnClose. The static ShowingDialog flag, set in Show and cleared in OnDisable, is what Map checks
 * to avoid starting another dialog.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One dialog page. Tag is the localization key of the text, Char is a 1-based index into
/// Personagens, and Alone hides the portrait on the opposite side. The other fields are only stored
/// here.
/// </summary>
public class MapDialogInfo
{
    public string Tag;
    public int Char;
    public int CharAfterReceiveItem = -1;
    public string FoundItemToChar;
    public string FoundItemToBook;
    public string UnlockItem;
    public bool Alone = false;

    public MapDialogInfo(string _Tag, int _Char, string _FoundItemToChar = "", string _FoundItemToBook = "", string _UnlockItem = "", int _CharAfterReceiveItem = -1, bool _Alone = false)
    {
        Tag = _Tag;
        Char = _Char;
        CharAfterReceiveItem = _CharAfterReceiveItem;
        FoundItemToChar = _FoundItemToChar;
        FoundItemToBook = _FoundItemToBook;
        UnlockItem = _UnlockItem;
        Alone = _Alone;
    }
}

public class MapDialog : MonoBehaviour
{
    [Header("Editor")]
    public List<Image> Personagens = new List<Image>();
    public RectTransform BoxDialog;
    public TMPro.TextMeshProUGUI BoxDialogTitleLeftLabel;
    public TMPro.TextMeshProUGUI BoxDialogTitleRightLabel;
    public TMPro.TextMeshProUGUI labelDialog;
    public RectTransform DialogNext;
    MapDialogInfo ActiveDialog;
    public CanvasGroup btBook;
    public ParticleSystem GreenParticle;
    public Image NextArrow;
    public List<MapDialogInfo> MapDialogs = new List<MapDialogInfo>();
    public List<Image> IngredImages = new List<Image>();
    /// <summary>
    /// -1 means no page has been shown since Show, which makes the first page wait an extra 0.5
    /// seconds.
    /// </summary>
    public int ActiveChar = -1;

    [Header("RunTime")]
    public string DialogTag;
    public Image ActiveLeftChar;
    public Image ActiveRightChar;
    public Action OnClose;
    public bool NeedFadeDialog;

    public static bool ShowingDialog;

    void Update()
    {

    }

    public void Show(string _DialogTag, MapDialogInfo[] _Dialogs, Action _OnClose = null)
    {
        // Starts the camera transition to the school view before the dialog appears.
        Map.instance.School();
        ShowingDialog = true;
        DialogTag = _DialogTag;
        MapDialogs.Clear();
        MapDialogs.AddRange(_Dialogs);
        OnClose = _OnClose;
        ActiveChar = -1;
        ActiveLeftChar = null;
        ActiveRightChar = null;
        BoxDialog.gameObject.SetActive(true);
        BoxDialog.GetComponent<CanvasGroup>().alpha = 0;
        foreach (Image image in Personagens)
        {
            image.gameObject.SetActive(false);
        }
        Main.main.SetBlockedUITickCount();
        Main.main.StartCoroutine(ShowDialogs(1f));

        // The next arrow shows only when the sequence has more than one page.
        NextArrow.gameObject.SetActive(MapDialogs.Count > 1);
    }

    public IEnumerator ShowDialogs(float _Delay = 0)
    {
        yield return new WaitForSeconds(_Delay);
        // The first page's coroutine starts before the Dialog component is registered as an open
        // dialog.
        Main.main.StartCoroutine(ShowDialog(MapDialogs[0]));

        Dialogs.ShowDialog(GetComponent<Dialog>());

        yield return null;
    }

    public void OnDisable()
    {
        ShowingDialog = false;
    }

    public IEnumerator ShowDialog(MapDialogInfo mapDialogInfo)
    {
        ActiveDialog = mapDialogInfo;
        // Removing the page here makes MapDialogs[0] the next page for NextDialog; an empty queue
        // means this was the last page.
        MapDialogs.Remove(mapDialogInfo);

        if (ActiveChar == -1)
            yield return new WaitForSeconds(0.5f);

        ActiveChar = ActiveDialog.Char;

        // Waits for the portrait delays returned by ShowChar: 0.3 seconds for each portrait that
        // newly appears.
        yield return new WaitForSeconds(ShowChar(ActiveDialog.Char, ActiveDialog.Tag));

        yield return null;
    }

    /// <summary>
    /// Character 1 speaks on the left, with the box at x -140 and the left title. Any other
    /// character speaks on the right, with the box at x 150 and the right title. The returned delay
    /// is 0, 0.3 or 0.6.
    /// </summary>
    float ShowChar(int _Char, string _Tag)
    {
        float Delay = 0;

        if (_Char == 1)
        {
            if (ActiveDialog.Alone)
            {
                if (ActiveRightChar)
                {
                    ActiveRightChar.gameObject.SetActive(false);
                    ActiveRightChar = null;
                }
            }

            BoxDialog.anchoredPosition = new Vector2(-140, -214);
            BoxDialogTitleLeftLabel.transform.parent.gameObject.SetActive(true);
            BoxDialogTitleRightLabel.transform.parent.gameObject.SetActive(false);
            BoxDialogTitleLeftLabel.text = LocalizationManager.GetTranslation("char" + _Char);
        }
        else
        {
            if (ActiveDialog.Alone)
            {
                if (ActiveLeftChar)
                {
                    ActiveLeftChar.gameObject.SetActive(false);
                    ActiveLeftChar = null;
                }
            }

            BoxDialog.anchoredPosition = new Vector2(150, -214);
            BoxDialogTitleLeftLabel.transform.parent.gameObject.SetActive(false);
            BoxDialogTitleRightLabel.transform.parent.gameObject.SetActive(true);
            BoxDialogTitleRightLabel.text = LocalizationManager.GetTranslation("char" + _Char);
        }

        // Character 1 is kept on screen, so a second speaker appears beside them, unless that
        // speaker is Alone.
        if (_Char == 1 || !ActiveDialog.Alone)
            ShowCharIfNeeded(1, ref Delay);
        ShowCharIfNeeded(_Char, ref Delay);

        // A page tagged "ending" leaves the text box invisible.
        if (_Tag == "ending")
        {
            BoxDialog.GetComponent<CanvasGroup>().alpha = 0;
        }
        else
        {
            BoxDialog.GetComponent<CanvasGroup>().alpha = 1;
            // NeedFadeDialog applies once: the next page fades its box in over 2 seconds, then the
            // flag is cleared.
            if (NeedFadeDialog)
            {
                NeedFadeDialog = false;
                BoxDialog.GetComponent<CanvasGroup>().alpha = 0;

                BoxDialog.GetComponent<CanvasGroup>().DOFade(1, 2);
            }
        }

        // The localized text is a format string, and {0} is replaced by the player's name in
        // black.
        labelDialog.text = string.Format(LocalizationManager.GetTranslation(_Tag), "<color=black>" + Main.main.Player.SaveData.Name + "</color>");

        return Delay;
    }

    /// <summary>
    /// Acts only when the portrait is inactive. Any current right portrait is hidden first, so the
    /// right slot holds one character at a time. For example, with character 1 visible and
    /// character 3 speaking, the call for 1 does nothing and the call for 3 adds 0.3 seconds.
    /// </summary>
    void ShowCharIfNeeded(int _Char, ref float _Delay)
    {
        if (!Personagens[_Char - 1].gameObject.activeSelf)
        {
            bool ShowChar = false;

            if (ActiveRightChar)
            {
                ActiveRightChar.gameObject.SetActive(false);
                ActiveRightChar = null;
            }

            if (_Char != 1)
            {
                if (ActiveRightChar != Personagens[_Char - 1])
                {
                    ActiveRightChar = Personagens[_Char - 1];
                    ShowChar = true;
                }
            }

            if (_Char == 1)
            {
                if (ActiveLeftChar != Personagens[_Char - 1])
                {
                    ShowChar = true;
                    ActiveLeftChar = Personagens[_Char - 1];
                }
            }

            if (ShowChar)
            {
                Personagens[_Char - 1].gameObject.SetActive(true);
                _Delay += 0.3f;
            }
        }
    }

    public void NextDialog()
    {
        // Taps are ignored while the blocked-UI counter is still positive.
        if (Main.main.BlockedUITickCount <= 0)
        {
            if (MapDialogs.Count > 0)
                StartCoroutine(ShowDialog(MapDialogs[0]));
            else
                SkipDialog();
        }
    }

    /// <summary>
    /// Recording DialogTag is what makes Map's NeedShowDialog skip this sequence from now on.
    /// OnClose runs after the panel closes, for example to load the credits.
    /// </summary>
    public void SkipDialog()
    {
        Main.main.Player.SaveData.PlayerDialog.Dialogs.Add(DialogTag);

        BoxDialog.gameObject.SetActive(false);
        Dialogs.CloseDialog(this.gameObject);

        if (OnClose != null)
            OnClose();
    }
}
