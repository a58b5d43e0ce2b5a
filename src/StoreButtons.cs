/*
 * Lays out the school store as a sliding row of four visible slots starting at ActiveButtonIndex,
 * with earlier buttons parked off to the left and later ones to the right. The arrows step this
 * window with wrap-around, and enabling picks the first unlocked, unbought item. Other code can
 * also set the index and call ReorderButtons directly. ShowHint fades in a localized label, and
 * HideHint clears it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using DarkTonic.MasterAudio;
using I2.Loc;

public class StoreButtons : MonoBehaviour
{
    [Header("Editor")]
    public List<Sprite> SlotSprites = new List<Sprite>();
    public List<StoreButton> StoreButtonsList = new List<StoreButton>();
    public Button btLeft;
    public Button btRight;
    public CanvasGroup Hint;
    public TextMeshProUGUI labelHint;

    [Header("Runtime")]
    public int ActiveButtonIndex;
    public static StoreButtons instance;

    private void Awake()
    {
        instance = this;
        btLeft.interactable = false;
        btRight.interactable = false;
        Hint.alpha = 0;
    }
    public void UpdateButtonsInfo()
    {
        foreach (StoreButton i in StoreButtonsList)
        {
            i.GetInfo();
        }
    }
    void Start()
    {
        // Slot backgrounds cycle through the first four sprites, so items 0 to 5 get sprites
        // 0,1,2,3,0,1.
        int itemSprite = 0;
        for (int x = 0; x < StoreButtonsList.Count; x++)
        {
            StoreButton item = StoreButtonsList[x];
            item.Index = x;
            item.SlotSprite.sprite = SlotSprites[itemSprite];
            itemSprite++;
            if (itemSprite > 3)
                itemSprite = 0;
        }
        ReorderButtons(0f);
    }
    
    void Update()
    {
    }

    public void OnEnable()
    {
        bool NexIndex = true;

        for (int x = 0; x < StoreButtonsList.Count; x++)
        {
            StoreButton item = StoreButtonsList[x];

            item.Index = x;

            if (NexIndex)
                if (item.SchoolItemSave.Locked == false)
                    if (item.SchoolItemSave.Bought == -1)
                    {
                        ActiveButtonIndex = x;
                        NexIndex=false;
                    }
        }

        // Keeps the window full: with 10 items and the first unbought at 8, the index becomes 6,
        // showing items 6 to 9.
        while (ActiveButtonIndex > StoreButtonsList.Count-4)
        {
            ActiveButtonIndex--;
        }

        ReorderButtons(0);
    }

    public void ReorderButtons(float time = 0.2f, bool _Shake = false)
    {
        // Each arrow is enabled only when a step that way stays inside 0..Count-4, though Prior
        // and Next wrap in any case.
        btLeft.interactable = ActiveButtonIndex > 0;
        btRight.interactable = ActiveButtonIndex < StoreButtonsList.Count - 4;

        for (int x = 0; x < StoreButtonsList.Count; x++)
        {
            StoreButton item = StoreButtonsList[x];
            // Stops tweens left over from an earlier reorder so they do not fight the new target.
            item.GetComponent<RectTransform>().DOKill();

            if (_Shake)
                item.ShakePadLock();

            // Hidden buttons go to -350 or 350; the visible slots sit at -162.5, -51.5, 59.5 and
            // 170.5, all at one height.
            if (x < ActiveButtonIndex)
            {
                item.transform.GetComponent<RectTransform>().
                    DOAnchorPos(new Vector3(-350, -4.9f, 0), time)
                    .SetEase(Ease.OutBack);
            }

            if (x > ActiveButtonIndex + 3)
            {
                item.transform.GetComponent<RectTransform>().
                    DOAnchorPos(new Vector3(
                        350,
                        -4.9f, 0), time)
                    .SetEase(Ease.OutBack);
            }

            if (x == ActiveButtonIndex)
            {
                item.transform.GetComponent<RectTransform>().
                    DOAnchorPos(new Vector3(
                        -162.5f,
                        -4.9f, 0), time)
                    .SetEase(Ease.OutBack);
            }
            else if (x == ActiveButtonIndex + 1)
            {
                item.transform.GetComponent<RectTransform>().
                    DOAnchorPos(new Vector3(
                        -51.5f,
                        -4.9f, 0), time)
                    .SetEase(Ease.OutBack);
            }
            else if (x == ActiveButtonIndex + 2)
            {
                item.transform.GetComponent<RectTransform>().
                    DOAnchorPos(new Vector3(
                        59.5f,
                        -4.9f, 0), time)
                    .SetEase(Ease.OutBack);
            }
            else if (x == ActiveButtonIndex + 3)
            {
                item.transform.GetComponent<RectTransform>().
                    DOAnchorPos(new Vector3(
                        170.5f,
                        -4.9f, 0), time);
            }
        }
    }

    public void Prior()
    {
        ActiveButtonIndex--;

        // Stepping back past 0 wraps to the last full window, Count-4; Next wraps the other way to
        // 0.
        if (ActiveButtonIndex < 0)
            ActiveButtonIndex = StoreButtonsList.Count-4;
        ReorderButtons(0.2f,true);
    }

    public void Next()
    {
        ActiveButtonIndex++;

        if (ActiveButtonIndex > StoreButtonsList.Count-4)
            ActiveButtonIndex = 0;

        ReorderButtons(0.2f, true);
    }

    public void ShowHint(string schoolItemItemName)
    {
        labelHint.text = LocalizationManager.GetTranslation(schoolItemItemName);
        // DOKill(true) completes any running fade before alpha resets, so the new fade always
        // starts from 0.
        Hint.DOKill(true);
        Hint.alpha = 0;
        Hint.DOFade(1, 0.3f);

    }
    public void HideHint()
    {
        Hint.DOKill(true);
        Hint.alpha = 0;
    }
}
