/*
 * Runs the purchase dialog for a school item. Show fills the dialog from a StoreButton. From there
 * the player either buys a variant with gold or changes the variant of an item already owned. The
 * three toggles pick the variant. Bought in the button's SchoolItemSave is -1 when the item is not
 * owned and 1 to 3 otherwise. Buy and Change write that value, pass it to School.Buy and save;
 * Close fades the dialog out and deactivates it. Each transition raises Main's blocked-UI count,
 * which School's mouse handlers check.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class formBuy : MonoBehaviour
{
	private void Start()
	{
		// Shows the configured default Price and resets the coin labels; Show overwrites the price
		// for each item.
		this.labelPrice.text = this.Price.ToString();
		this.CoinPrice.alpha = 1f;
		this.CoinNeedMore.alpha = 0f;
		this.btBuy.interactable = true;
	}

	public void Show(StoreButton _button, Vector3 _position)
	{
		// Raises the block that School's mouse handlers check, covering the 0.5 s fade-in below.
		Main.main.SetBlockedUITickCount(0.5f);
		this.StoreButton = _button;
		this.btBuy.interactable = false;
		this.btChange.interactable = false;
		// A Bought of -1 or 0 preselects the first variant, so an unowned item opens on Item1.
		this.Item1.isOn = (this.StoreButton.SchoolItemSave.Bought <= 1);
		this.Item2.isOn = (this.StoreButton.SchoolItemSave.Bought == 2);
		this.Item3.isOn = (this.StoreButton.SchoolItemSave.Bought == 3);
		this.Item1Image.sprite = this.StoreButton.SchoolItem.Item1.sprite;
		this.Item2Image.sprite = this.StoreButton.SchoolItem.Item2.sprite;
		this.Item3Image.sprite = this.StoreButton.SchoolItem.Item3.sprite;
		this.Item1Image.SetNativeSize();
		this.Item2Image.SetNativeSize();
		this.Item3Image.SetNativeSize();
		// SetNativeSize is then clamped to at most 100x85 on each axis separately; for example, a
		// 140x60 sprite becomes 100x60, without keeping its aspect ratio.
		this.Item1Image.GetComponent<RectTransform>().sizeDelta = Vector2.Min(new Vector2(100f, 85f), this.Item1Image.GetComponent<RectTransform>().sizeDelta);
		this.Item2Image.GetComponent<RectTransform>().sizeDelta = Vector2.Min(new Vector2(100f, 85f), this.Item2Image.GetComponent<RectTransform>().sizeDelta);
		this.Item3Image.GetComponent<RectTransform>().sizeDelta = Vector2.Min(new Vector2(100f, 85f), this.Item3Image.GetComponent<RectTransform>().sizeDelta);
		this.Price = this.StoreButton.Price;
		this.labelPrice.text = this.StoreButton.Price.ToString();
		this.labelTitle.text = LocalizationManager.GetTranslation(this.StoreButton.SchoolItem.ItemName + "_name", true, 0, true, false, null, null);
		this.labelDescription.text = LocalizationManager.GetTranslation(this.StoreButton.SchoolItem.ItemName + "_desc", true, 0, true, false, null, null);
		base.gameObject.SetActive(true);
		base.GetComponent<CanvasGroup>().alpha = 0f;
		base.GetComponent<CanvasGroup>().DOFade(1f, 0.5f).OnComplete(delegate()
		{
			this.btBuy.interactable = true;
			this.btChange.interactable = true;
		});
		this.Item1Image.color = new Color(1f, 1f, 1f, 1f);
		this.Item2Image.color = new Color(1f, 1f, 1f, 1f);
		this.Item3Image.color = new Color(1f, 1f, 1f, 1f);
		this.Item1.graphic.GetComponent<Image>().color = Color.white;
		this.Item2.graphic.GetComponent<Image>().color = Color.white;
		this.Item3.graphic.GetComponent<Image>().color = Color.white;
		this.btBuy.GetComponent<CanvasGroup>().alpha = 1f;
		this.btBuy.interactable = true;
		this.btChange.GetComponent<CanvasGroup>().alpha = 1f;
		this.btChange.interactable = true;
		this.btBuy.interactable = true;
		// Only one of the two buttons is shown: Buy for an unowned item, Change for an owned one.
		this.btBuy.gameObject.SetActive(this.StoreButton.SchoolItemSave.Bought == -1);
		this.btChange.gameObject.SetActive(this.StoreButton.SchoolItemSave.Bought != -1);
		// For owned items the dialog pops out from the clicked position. It starts there at zero
		// scale, then grows and moves back to its laid-out place over 0.5 s.
		if (this.StoreButton.SchoolItemSave.Bought != -1)
		{
			Vector3 position = base.transform.position;
			base.transform.position = _position;
			base.transform.localScale = Vector3.zero;
			base.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
			base.transform.DOMove(position, 0.5f, false);
		}
		// The dim layer starts transparent and fades to the Dialog's BlackAlpha over 0.3 s, after
		// the 0.5 s pop.
		base.GetComponent<Dialog>().Black.color = new Color(0f, 0f, 0f, 0f);
		base.GetComponent<Dialog>().Black.DOFade(base.GetComponent<Dialog>().BlackAlpha, 0.3f).SetDelay(0.5f);
		MasterAudio.PlaySound("sfx-frame-show", 1f, null, 0f);
	}

	public void Change()
	{
		// Kept so that the hiss plays only when the chosen variant differs from the old one.
		int bought = this.StoreButton.SchoolItemSave.Bought;
		this.btChange.interactable = false;
		this.btChange.GetComponent<CanvasGroup>().DOFade(0f, 0.3f);
		// If more than one toggle is on, the later checks overwrite the earlier ones, so Item3
		// wins over Item2 and Item2 over Item1.
		if (this.Item1.isOn)
		{
			this.StoreButton.SchoolItemSave.Bought = 1;
		}
		if (this.Item2.isOn)
		{
			this.StoreButton.SchoolItemSave.Bought = 2;
		}
		if (this.Item3.isOn)
		{
			this.StoreButton.SchoolItemSave.Bought = 3;
		}
		this.StoreButton.SchoolItem.Buy(this.StoreButton.SchoolItemSave);
		this.Close();
		if (this.StoreButton.SchoolItemSave.Bought != bought)
		{
			MasterAudio.PlaySound("hiss", 1f, null, 0f);
		}
		Main.main.Save();
	}

	public void Buy()
	{
		// Price was copied from the StoreButton in Show.
		if (Main.main.Player.SaveData.Gold >= this.Price)
		{
			MasterAudio.PlaySound("hiss", 1f, null, 2f);
			SchoolScreen.instance.HideMapButton = false;
			MasterAudio.PlaySound("buy_item", 1f, null, 0f);
			Main.main.Player.SaveData.Gold -= this.Price;
			this.btBuy.interactable = false;
			this.btBuy.GetComponent<CanvasGroup>().DOFade(0f, 0.3f);
			// Set to the chosen variant's toggle, whose position is the start point of the fly-in.
			Toggle toggle = null;
			if (this.Item1.isOn)
			{
				this.StoreButton.SchoolItemSave.Bought = 1;
				toggle = this.Item1;
			}
			if (this.Item2.isOn)
			{
				this.StoreButton.SchoolItemSave.Bought = 2;
				toggle = this.Item2;
			}
			if (this.Item3.isOn)
			{
				this.StoreButton.SchoolItemSave.Bought = 3;
				toggle = this.Item3;
			}
			// The school object jumps to the toggle's position at zero scale and fully
			// transparent. It grows and fades in over 2 s, then after a 2 s delay glides back to
			// its saved place over 3 s.
			Vector3 position = this.StoreButton.SchoolItem.transform.position;
			this.StoreButton.SchoolItem.transform.position = toggle.gameObject.transform.position;
			this.StoreButton.SchoolItem.transform.localScale = Vector3.zero;
			this.StoreButton.SchoolItem.transform.DOScale(Vector3.one, 2f).SetEase(Ease.OutBack);
			this.StoreButton.SchoolItem.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
			this.StoreButton.SchoolItem.GetComponent<SpriteRenderer>().DOFade(1f, 2f);
			if (!this.Item1.isOn)
			{
				this.Item1Image.DOFade(0f, 1f);
			}
			if (!this.Item2.isOn)
			{
				this.Item2Image.DOFade(0f, 1f);
			}
			if (!this.Item3.isOn)
			{
				this.Item3Image.DOFade(0f, 1f);
			}
			// The chosen image pulses to 1.2 and back over 1 s and then closes the dialog, while
			// the unchosen images fade out.
			if (this.Item1.isOn)
			{
				this.Item1Image.transform.DOScale(Vector3.one * 1.2f, 0.5f).SetLoops(2, LoopType.Yoyo).OnComplete(new TweenCallback(this.Close));
			}
			if (this.Item2.isOn)
			{
				this.Item2Image.transform.DOScale(Vector3.one * 1.2f, 0.5f).SetLoops(2, LoopType.Yoyo).OnComplete(new TweenCallback(this.Close));
			}
			if (this.Item3.isOn)
			{
				this.Item3Image.transform.DOScale(Vector3.one * 1.2f, 0.5f).SetLoops(2, LoopType.Yoyo).OnComplete(new TweenCallback(this.Close));
			}
			this.StoreButton.SchoolItem.transform.DOMove(position, 3f, false).SetEase(Ease.InOutSine).SetDelay(2f);
			this.StoreButton.SchoolItem.Buy(this.StoreButton.SchoolItemSave);
			this.StoreButton.FadeOutButton();
			// Blocks UI for 5 s, matching the 2 s delay plus the 3 s glide back.
			Main.main.SetBlockedUITickCount(5f);
			Main.main.Save();
			return;
		}
		// Not enough gold: the price is swapped for a need-more message for 3 s, then swapped
		// back, and Buy is enabled again.
		MasterAudio.PlaySound("sfx-needmorecoins", 1f, null, 0f);
		this.btBuy.interactable = false;
		this.CoinPrice.DOFade(0f, 0.5f);
		this.CoinNeedMore.DOFade(1f, 0.5f);
		// SetText fills the localized format with the shortfall; for example, Price 200 and Gold
		// 150 shows 50.
		this.labelNeedMore.SetText(LocalizationManager.GetTranslation("needmorecoins", true, 0, true, false, null, null), this.Price - Main.main.Player.SaveData.Gold);
		this.CoinPrice.DOFade(1f, 0.5f).SetDelay(3f);
		this.CoinNeedMore.DOFade(0f, 0.5f).SetDelay(3f).OnComplete(delegate()
		{
			this.btBuy.interactable = true;
		});
	}

	public void Close()
	{
		this.btBuy.interactable = false;
		this.btChange.interactable = false;
		Main.main.SetBlockedUITickCount(1f);
		// The dialog deactivates only once the 1 s fade ends, and the 1 s UI block covers that
		// fade.
		base.GetComponent<CanvasGroup>().DOFade(0f, 1f).OnComplete(delegate()
		{
			base.gameObject.SetActive(false);
		});
	}

	[Header("Editor")]
	public Toggle Item1;

	public Toggle Item2;

	public Toggle Item3;

	public Image Item1Image;

	public Image Item2Image;

	public Image Item3Image;

	public TextMeshProUGUI labelPrice;

	public TextMeshProUGUI labelNeedMore;

	public TextMeshProUGUI labelTitle;

	public TextMeshProUGUI labelDescription;

	public CanvasGroup BuyItems;

	public Button btBuy;

	public Button btChange;

	public CanvasGroup CoinPrice;

	public CanvasGroup CoinNeedMore;

	[Header("Config")]
	public int Price = 200;

	[Header("Runtime")]
	public StoreButton StoreButton;
}
