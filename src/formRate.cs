using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DarkTonic.MasterAudio;
using DG.Tweening;

/// <summary>
/// Form Rate
/// </summary>
public class formRate : MonoBehaviour
{
	public Button btRateNow;
	Vector3 rateNowScale;

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	public void OnEnable()
	{
		// Pulses the scale by +0.15 relative to the current scale, looping forever. OnDisable
		// kills the tween and puts the scale back, so enabling again neither stacks a second one
		// nor starts from an enlarged button.
		rateNowScale = btRateNow.transform.localScale;
		btRateNow.transform.DOScale(Vector3.one * 0.15f, 1).SetRelative().SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
	}
	/// <summary>
	/// Raises the disable event.
	/// </summary>
	public void OnDisable()
	{
		DOTween.Kill (btRateNow.transform);
		btRateNow.transform.localScale = rateNowScale;
	}

	/// <summary>
	/// Rates the now.
	/// </summary>
	public void RateNow()
	{
		MasterAudio.PlaySound("sfx-click");
		RateControl.instance.DontAsk = true;
		// The rated version is stored alongside DontAsk and saved before the store opens.
		RateControl.instance.LastVersionRated = MainBase.Version;
		RateControl.instance.Save();
		RateControl.RateNow();
		Close();
	}
	/// <summary>
	/// Remind me
	/// </summary>
	public void RemindLater()
	{
		// Leaves the saved settings unchanged so the dialog can be shown again.
		MasterAudio.PlaySound("sfx-click");
		Close();
	}
	/// <summary>
	/// No thanks.
	/// </summary>
	public void NoThanks()
	{
		MasterAudio.PlaySound("sfx-click");
		RateControl.instance.DontAsk = true;
		RateControl.instance.Save();
		Close();
	}

	/// <summary>
	/// Form Show
	/// </summary>
	public void Show()
	{
		// Places the dialog second to last among its siblings, just below the topmost one.
		gameObject.transform.SetSiblingIndex(gameObject.transform.parent.childCount - 2);
		Dialogs.ShowDialog(gameObject);
	}
	/// <summary>
	/// Close this instance.
	/// </summary>
	void Close()
	{
		Dialogs.CloseDialog (gameObject);
	}
}
