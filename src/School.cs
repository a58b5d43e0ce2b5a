/*
 * One buyable spot in the school scene that shows one of three item variants. ShowHide turns on
 * the renderer that matches the Bought value, and Buy applies a save entry and saves. The mouse
 * handlers show a localized hint and, on click, pass the matching StoreButton to SchoolScreen.
 * Both act only while Dialogs.Modals is empty and Main's UI block has run out.
 */
using CameraTransitions;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;

[ExecuteInEditMode]
public class School : MonoBehaviour
{
	private void Update()
	{
		// With [ExecuteInEditMode] this also runs in the editor, renaming the GameObject to
		// ItemName.
		if (Application.isEditor && this.ItemName != "")
		{
			base.name = this.ItemName;
		}
	}

	public void ShowHide(int bought)
	{
		this.Item1.gameObject.SetActive(bought == 1);
		this.Item2.gameObject.SetActive(bought == 2);
		this.Item3.gameObject.SetActive(bought == 3);
		// A Bought of -1 hides the whole object; 0 keeps it active with no variant shown.
		base.gameObject.SetActive(bought != -1);
	}

	public void Buy(SchoolItemSave storeButtonSchoolItemSave)
	{
		this.ShowHide(storeButtonSchoolItemSave.Bought);
		Main.main.Save();
	}

	private void OnMouseEnter()
	{
		if (Dialogs.Modals.Count == 0 && Main.main.BlockedUITickCount <= 0f)
		{
			this.ShowHint(this.ItemName + "_name");
		}
	}

	private void OnMouseDown()
	{
		if (Dialogs.Modals.Count == 0 && Main.main.BlockedUITickCount <= 0f)
		{
			// Picks the StoreButton whose SchoolItem is this one; Find returns null if none
			// matches.
			SchoolScreen.instance.Buy(StoreButtons.instance.StoreButtonsList.Find((StoreButton x) => x.SchoolItem == this), base.transform.position);
		}
	}

	private void OnMouseExit()
	{
		this.HideHint();
	}

	private void ShowHint(string schoolItemItemName)
	{
		this.labelHint.text = LocalizationManager.GetTranslation(schoolItemItemName, true, 0, true, false, null, null);
		// Completing any running fade first makes the new fade always start from 0.
		this.Hint.DOKill(true);
		this.Hint.alpha = 0f;
		this.Hint.DOFade(1f, 0.3f);
		this.Hint.gameObject.SetActive(true);
	}

	public void HideHint()
	{
		this.Hint.DOKill(true);
		this.Hint.alpha = 0f;
		this.Hint.gameObject.SetActive(false);
	}

	[Header("Editor")]
	public CameraTransitionsAssistant CameraTransition;

	public Camera MapCamera;

	public Camera SchoolCamera;

	public SpriteRenderer Item1;

	public SpriteRenderer Item2;

	public SpriteRenderer Item3;

	public CanvasGroup Hint;

	public TextMeshProUGUI labelHint;

	[Header("Config")]
	public string ItemName = "";
}
