using CameraTransitions;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;

// Token: 0x020002C7 RID: 711
[ExecuteInEditMode]
public class School : MonoBehaviour
{
	// Token: 0x06001C5F RID: 7263 RVA: 0x000D4B6C File Offset: 0x000D2D6C
	private void Update()
	{
		// With ExecuteInEditMode this renames the object after ItemName while in the editor, so
		// the hierarchy matches the item.
		if (Application.isEditor && this.ItemName != "")
		{
			base.name = this.ItemName;
		}
	}

	// Token: 0x06001C60 RID: 7264 RVA: 0x00018635 File Offset: 0x00016835
	public void ShowHide(int bought)
	{
		this.Item1.gameObject.SetActive(bought == 1);
		this.Item2.gameObject.SetActive(bought == 2);
		this.Item3.gameObject.SetActive(bought == 3);
		// Shows only the bought variant; Bought -1 hides the whole item, and 0 leaves it on with
		// no variant shown.
		base.gameObject.SetActive(bought != -1);
	}

	// Token: 0x06001C61 RID: 7265 RVA: 0x00018676 File Offset: 0x00016876
	public void Buy(SchoolItemSave storeButtonSchoolItemSave)
	{
		this.ShowHide(storeButtonSchoolItemSave.Bought);
		Main.main.Save();
	}

	// Token: 0x06001C62 RID: 7266 RVA: 0x0001868E File Offset: 0x0001688E
	private void OnMouseEnter()
	{
		// Hints and clicks are ignored while any modal is open or while input is blocked.
		if (Dialogs.Modals.Count == 0 && Main.main.BlockedUITickCount <= 0f)
		{
			this.ShowHint(this.ItemName + "_name");
		}
	}

	// Token: 0x06001C63 RID: 7267 RVA: 0x000D4BA8 File Offset: 0x000D2DA8
	private void OnMouseDown()
	{
		if (Dialogs.Modals.Count == 0 && Main.main.BlockedUITickCount <= 0f)
		{
			// Finds the store button tied to this item; if none is tied, Find gives null.
			SchoolScreen.instance.Buy(StoreButtons.instance.StoreButtonsList.Find((StoreButton x) => x.SchoolItem == this), base.transform.position);
		}
	}

	// Token: 0x06001C64 RID: 7268 RVA: 0x000186C6 File Offset: 0x000168C6
	private void OnMouseExit()
	{
		this.HideHint();
	}

	// Token: 0x06001C65 RID: 7269 RVA: 0x000D4C0C File Offset: 0x000D2E0C
	private void ShowHint(string schoolItemItemName)
	{
		this.labelHint.text = LocalizationManager.GetTranslation(schoolItemItemName, true, 0, true, false, null, null);
		// Old fades are completed first so an earlier fade cannot override the new alpha.
		this.Hint.DOKill(true);
		this.Hint.alpha = 0f;
		this.Hint.DOFade(1f, 0.3f);
		this.Hint.gameObject.SetActive(true);
	}

	// Token: 0x06001C66 RID: 7270 RVA: 0x000086BD File Offset: 0x000068BD
	public void HideHint()
	{
		this.Hint.DOKill(true);
		this.Hint.alpha = 0f;
		this.Hint.gameObject.SetActive(false);
	}

	// Token: 0x0400218D RID: 8589
	[Header("Editor")]
	public CameraTransitionsAssistant CameraTransition;

	// Token: 0x0400218E RID: 8590
	public Camera MapCamera;

	// Token: 0x0400218F RID: 8591
	public Camera SchoolCamera;

	// Token: 0x04002190 RID: 8592
	public SpriteRenderer Item1;

	// Token: 0x04002191 RID: 8593
	public SpriteRenderer Item2;

	// Token: 0x04002192 RID: 8594
	public SpriteRenderer Item3;

	// Token: 0x04002193 RID: 8595
	public CanvasGroup Hint;

	// Token: 0x04002194 RID: 8596
	public TextMeshProUGUI labelHint;

	// Token: 0x04002195 RID: 8597
	[Header("Config")]
	public string ItemName = "";
}
