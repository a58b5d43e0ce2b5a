/*
 * Shows one school item for sale in the store. GetInfo reads the item's save record, dims the
 * button once bought and shows the padlock while locked. Buy either shakes the padlock or passes
 * the purchase to SchoolScreen. Unlock plays a staged shake-and-open animation and clears Locked
 * only at its end. Buy, ShowHint and HideHint read SchoolItemSave, which GetInfo fills.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StoreButton : MonoBehaviour
{
    [Header("Editor")]
    public Image SlotSprite;
    public CanvasGroup PadLockCanvasGroup;
    public Image PadLock;
    public Image PadLockOpen;

    [Header("Config")]
    public School SchoolItem;
    public bool DefaultUnlocked = false;
    public int Price = 2000;

    [Header("Runtime")]
    public int Index = -1;
    public SchoolItemSave SchoolItemSave;

    private void Awake()
    {
    }

    private void Start()
    {
    }

    public void GetInfo()
    {
        SchoolItemSave = Main.main.Player.SaveData.GetSchoolItem(SchoolItem.ItemName, DefaultUnlocked);
        SchoolItem.ShowHide(SchoolItemSave.Bought);

        // A Bought value of zero or more counts as bought, and the first child's Image is dimmed
        // to black at alpha 66 of 255, the same as FadeOutButton.
        if (SchoolItemSave.Bought >= 0)
        {
            transform.GetChild(0).GetComponent<Image>().color = new Color32(0, 0, 0, 66);
        }

        PadLockCanvasGroup.gameObject.SetActive(SchoolItemSave.Locked);
    }

    private void Update()
    {
        // This runs in the editor only, renaming the object every frame.
        if (Application.isEditor && SchoolItem != null)
        {
            name = SchoolItem.ItemName + "_Buy";
        }
    }

    public void Buy()
    {
        if (SchoolItemSave.Locked)
        {
            MasterAudio.PlaySound("padlock_shake");
            ShakePadLock();
            return;
        }

        SchoolScreen.instance.ArrowFirstItem.gameObject.SetActive(false);
        SchoolScreen.instance.Buy(this, transform.position);
    }

    public void ShakePadLock(float Strength = 5)
    {
        // DOKill(true) completes any running tween first, so repeated taps don't stack shakes.
        PadLock.transform.DOKill(true);
        // The default strength of 5 shakes for 0.5 s, and any other strength, such as 7, shakes
        // for 0.9 s.
        PadLock.transform.DOShakeRotation(0.5f + (Strength == 5 ? 0f : 0.4f), new Vector3(0, 0, Strength));
    }

    public void FadeOutButton()
    {
        transform.GetChild(0).GetComponent<Image>().color = new Color32(0, 0, 0, 66);
    }

    public void Unlock()
    {
        StartCoroutine(AnimateUnlock());
    }

    IEnumerator AnimateUnlock()
    {
        // A random delay of 0–1 s makes several buttons unlocking together start at different
        // moments.
        yield return new WaitForSeconds(Random.Range(0f, 1f));
        MasterAudio.PlaySound("padlock_shake");
        PadLock.transform.DOShakeRotation(.5f, new Vector3(0, 0, 7));
        yield return new WaitForSeconds(0.5f);
        MasterAudio.PlaySound("padlock_shake");
        PadLock.transform.DOShakeRotation(.5f, new Vector3(0, 0, 7));
        yield return new WaitForSeconds(1f);
        MasterAudio.PlaySound("padlock_open");
        PadLock.DOFade(0, .5f);
        // The open padlock starts transparent and fades in while the closed one fades out, a 0.5 s
        // crossfade.
        PadLockOpen.color = new Color(1, 1, 1, 0);
        PadLockOpen.gameObject.SetActive(true);
        PadLockOpen.DOFade(1, .5f);
        yield return new WaitForSeconds(2.5f);
        PadLockCanvasGroup.DOFade(0, 1);
        // Locked clears about 4–5 s after Unlock (0–1 + 0.5 + 1 + 2.5), so Buy still shakes until
        // then.
        SchoolItemSave.Locked = false;
    }

    public void ShowHint()
    {
	// Only unlocked items show the hint, but it is repositioned either way.
	if(!SchoolItemSave.Locked) {
		StoreButtons.instance.ShowHint(SchoolItem.ItemName + "_name");
	}
	StoreButtons.instance.Hint.transform.position = GameUtils.Translate(transform.position, 0, 100);
    }

    public void HideHint()
    {
	if(!SchoolItemSave.Locked) {
		StoreButtons.instance.HideHint();
	}
    }
}
