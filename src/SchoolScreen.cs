/*
 * Runs the school store screen. Update eases the shown gold toward the saved amount, fades the map
 * button in or out, and opens a one-time dialog for each bought item. Map switches cameras to the
 * map through a camera transition, and Buy opens the purchase form. Other code calls UnlockItems
 * to unlock a group of store buttons and scroll the store to them. While the screen is enabled, a
 * wolf howl repeats at random intervals.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;
using System.Linq;
using DarkTonic.MasterAudio;
using System.Collections;
using CameraTransitions;
using DG.Tweening;
using I2.Loc;
using TMPro;

public class SchoolScreen : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other code reaches the most recently woken screen through it.
    /// </summary>
    public static SchoolScreen instance;
    
    [Header("Editor")]
    public Map MapScreen;
    public formBuy formBuy;
    public Camera MapCamera;
    public Camera SchoolCamera;
    public CameraTransitionsAssistant CameraTransition;
    public TextMeshProUGUI labelGold;
    public CanvasGroup btMap;
    [Header("Help")]
    public ArrowHelp ArrowMap;
    public ArrowHelp ArrowFirstItem;
    public StoreButton Pumpkin;
    public StoreButton Skull;
    public StoreButton Hat;
    public StoreButton Hand;
    public StoreButton Broom;
    public StoreButton Cauldron;
    public StoreButton Coffin;

    [Header("Runtime")]
    public float Gold;
    /// <summary>
    /// True while that tween runs, so Update does not start a second one every frame.
    /// </summary>
    public bool AnimatingGold;
    public bool HideMapButton;

    private Coroutine wolfRoutine;

    private void Awake()
    {
        Gold = Main.main.Player.SaveData.Gold;
        instance = this;
    }
    private void Update()
    {
        labelGold.SetText("{0}", Mathf.RoundToInt(Gold));

        // With 100 shown and 250 saved, a 2-second OutQuad tween runs to 250. The target is read
        // once, so a save change during the tween is caught by a new tween after this one ends.
        if (AnimatingGold == false && Gold != Main.main.Player.SaveData.Gold)
        {
            AnimatingGold = true;
            DOTween.To(() => Gold, x => Gold = x, Main.main.Player.SaveData.Gold, 2).SetEase(Ease.OutQuad).OnComplete(() =>
            {
                AnimatingGold = false;
            });
        }

        // Checking interactable starts each fade once per change of HideMapButton rather than
        // every frame.
        if (HideMapButton && btMap.interactable == true)
        {
            btMap.interactable = false;
            btMap.DOFade(0, 0.5f);
        }
        if (!HideMapButton && btMap.interactable == false)
        {
            btMap.interactable = true;
            btMap.DOFade(1, 0.5f);
        }

        // An item whose Bought is zero or more gets its own tagged dialog until that tag is in the
        // saved dialog list. Nothing is checked while a dialog shows or UI input is blocked.
        if (MapDialog.ShowingDialog == false && Main.main.BlockedUITickCount <= 0)
        {
            if (Pumpkin.SchoolItemSave.Bought >= 0)
                if (NeedShowDialog("pumpkin"))
                    MapScreen.MapDialog.Show("pumpkin", new MapDialogInfo[] { new MapDialogInfo("dialog10", 1, "") }, null);
            if (Skull.SchoolItemSave.Bought >= 0)
                if (NeedShowDialog("skull"))
                    MapScreen.MapDialog.Show("skull", new MapDialogInfo[] { new MapDialogInfo("dialog11", 1, "") }, null);
            if (Hat.SchoolItemSave.Bought >= 0)
                if (NeedShowDialog("hat"))
                    MapScreen.MapDialog.Show("hat", new MapDialogInfo[] { new MapDialogInfo("dialog12", 1, "") }, null);
            if (Hand.SchoolItemSave.Bought >= 0)
                if (NeedShowDialog("hand"))
                    MapScreen.MapDialog.Show("hand", new MapDialogInfo[] { new MapDialogInfo("dialog13", 1, "") }, null);
            if (Broom.SchoolItemSave.Bought >= 0)
                if (NeedShowDialog("broom"))
                    MapScreen.MapDialog.Show("broom", new MapDialogInfo[] { new MapDialogInfo("dialog14", 1, "") }, null);
            if (Cauldron.SchoolItemSave.Bought >= 0)
                if (NeedShowDialog("cauldron"))
                    MapScreen.MapDialog.Show("cauldron", new MapDialogInfo[] { new MapDialogInfo("dialog15", 1, "") }, null);
            if (Coffin.SchoolItemSave.Bought >= 0)
                if (NeedShowDialog("coffin"))
                    MapScreen.MapDialog.Show("coffin", new MapDialogInfo[] { new MapDialogInfo("dialog16", 1, "") }, null);
        }
    }
    public void FixedUpdate()
    {
        // global:: is needed because this class's Map method hides the Map type name here.
        global::Map.instance.ShowDialog();
    }
    bool NeedShowDialog(string Tag)
    {
        return !Main.main.Player.SaveData.
            PlayerDialog.Dialogs.Contains(Tag);
    }
    public void Map()
    {
        // Blocks UI input before the transition runs from the school camera to the map camera.
        Main.main.SetBlockedUITickCount(1f);

        CameraTransition.cameraA = SchoolCamera;
        CameraTransition.cameraB = MapCamera;

        CameraTransition.ExecuteTransition();
    }
    public void Buy(StoreButton _button,Vector3 _position)
    {
        formBuy.Show(_button,_position);
        ArrowMap.gameObject.SetActive(false);
    }
    public void OnEnable()
    {
        MasterAudio.PlaySound("wolf");
        // Howls once at once; the coroutine keeps howling until OnDisable stops it.
        wolfRoutine = this.StartCoroutine(NextWolf());
    }
    public void OnDisable()
    {
        if (wolfRoutine != null)
            this.StopCoroutine(wolfRoutine);
    }

    IEnumerator NextWolf()
    {
        while (true)
        {
            // Integer Range excludes its maximum, so each pause is 30 to 199 seconds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(30, 200));
            MasterAudio.PlaySound("wolf");
        }
    }
    public List<StoreButton> Group1 = new List<StoreButton>();
    public List<StoreButton> Group2 = new List<StoreButton>();
    public List<StoreButton> Group3 = new List<StoreButton>();
    public List<StoreButton> Group4 = new List<StoreButton>();
    public List<StoreButton> Group5 = new List<StoreButton>();
    /// <summary>
    /// Groups 1 to 4 scroll the store to their own first button, and group 5 to the last button of
    /// Group4. Other values do nothing, and an empty group 1 to 4 throws on the [0] access.
    /// </summary>
    public void UnlockItems(int Group)
    {
        if (Group == 1)
        {
            FocusButton(Group1[0]);

            foreach (StoreButton i in Group1)
            {
                i.Unlock();
            }
        }
        if (Group == 2)
        {
            FocusButton(Group2[0]);

            foreach (StoreButton i in Group2)
            {
                i.Unlock();
            }
        }
        if (Group == 3)
        {
            FocusButton(Group3[0]);

            foreach (StoreButton i in Group3)
            {
                i.Unlock();
            }
        }
        if (Group == 4)
        {
            FocusButton(Group4[0]);

            foreach (StoreButton i in Group4)
            {
                i.Unlock();
            }
        }
        if (Group == 5)
        {
            FocusButton(Group4.Last());

            foreach (StoreButton i in Group5)
            {
                i.Unlock();
            }
        }
    }
    void FocusButton(StoreButton storeButton)
    {
        // IndexOf gives -1 for a button not in the list; the index is not clamped here, and
        // ReorderButtons uses its default 0.2 seconds.
        StoreButtons.instance.ActiveButtonIndex = StoreButtons.instance.StoreButtonsList.IndexOf(storeButton);
        StoreButtons.instance.ReorderButtons();
    }
}
