/*
 * Fades a sprite's alpha between zero and the alpha it had at Awake, stepped each frame in Update
 * by a status code (0 idle, 1 fading in, 2 fading out). FadeIn and FadeOut reset the timer and set
 * that code, and their overloads first store a one-shot callback that runs when the fade
 * completes. Enabled instances sit in a static list so that FadeOutAll can fade every one of them.
 * A finished fade-out deactivates the object, which also takes it off that list.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteFadeInOut : MonoBehaviour 
{
	public float FadeTime = 1;

	/// <summary>
	/// Runtimes
	/// </summary>
	private float FadeTickCount;
	private System.Action OnFadeIn;
	private System.Action OnFadeOut;
	public SpriteRenderer _spriteNative;
	private int status;
	public float MaxAlpha;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		_spriteNative = gameObject.GetComponent<SpriteRenderer>();
		// The authored alpha becomes the fade-in target before the sprite is made fully
		// transparent, so the object starts invisible until FadeIn.
		MaxAlpha = _spriteNative.color.a;
		_spriteNative.color = new Color (_spriteNative.color.r, _spriteNative.color.g, _spriteNative.color.b, 0);
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start() 
	{

	}

	public static List<SpriteFadeInOut> SpriteListFadeInOut = new List<SpriteFadeInOut>();
	/// <summary>
	/// On Enable
	/// </summary>
	void OnEnable()
	{
		SpriteListFadeInOut.Add(this);
	}
	/// <summary>
	/// On disable
	/// </summary>
	void OnDisable()
	{
		SpriteListFadeInOut.Remove(this);
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// While a fade runs, Main.main's blocked-UI count is set to 1 each frame, and it goes back
		// to 0 when either fade completes.
		if (status != 0) 
		{
			if (Main.main) {
				Main.main.SetBlockedUITickCount(1);
			}
			FadeTickCount += Time.deltaTime;
			// Clamping keeps the Lerp fraction at no more than 1 and lets the >= checks below end
			// the fade. With FadeTime 1, after 0.25 s the alpha is 0.25 × MaxAlpha going in and
			// 0.75 × MaxAlpha going out.
			if (FadeTickCount > FadeTime)
				FadeTickCount = FadeTime;
			if (status == 1) 
			{
				if (_spriteNative) {
					_spriteNative.color = new Color (_spriteNative.color.r, _spriteNative.color.g, _spriteNative.color.b, Mathf.Lerp (0, MaxAlpha, FadeTickCount / FadeTime));
				}
				if(FadeTickCount >= FadeTime)
				{				
					status = 0;
					if(Main.main)
					{
						Main.main.BlockedUITickCount = 0;
					}
					if(OnFadeIn != null)
					{
						OnFadeIn();
						// Cleared after running so that each stored callback fires at most once.
						OnFadeIn = null;
					}
				}
			}
			if (status == 2) 
			{
				if (_spriteNative) {
					_spriteNative.color = new Color (_spriteNative.color.r, _spriteNative.color.g, _spriteNative.color.b, Mathf.Lerp (MaxAlpha, 0, FadeTickCount / FadeTime));
				}
				if(FadeTickCount >= FadeTime)
				{
					status = 0;
					if(Main.main)
					{
						Main.main.BlockedUITickCount = 0;
					}
					if(OnFadeOut != null)
					{
						OnFadeOut();
						OnFadeOut = null;
					}
					// Deactivating triggers OnDisable, which removes this instance from
					// SpriteListFadeInOut.
					gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Fades the in.
	/// </summary>
	public void FadeIn() 
	{
		gameObject.SetActive(true);
		if (_spriteNative) {
			_spriteNative.color = new Color (_spriteNative.color.r, _spriteNative.color.g, _spriteNative.color.b, 0);
		}
		FadeTickCount = 0;
		status = 1;
	}
	/// <summary>
	/// Fades the out.
	/// </summary>
	public void FadeOut()
	{
		gameObject.SetActive(true);
		if (_spriteNative) {
			_spriteNative.color = new Color (_spriteNative.color.r, _spriteNative.color.g, _spriteNative.color.b, MaxAlpha);
		}
		FadeTickCount = 0;
		status = 2;
	}

	/// <summary>
	/// Fades the out all.
	/// </summary>
	public static void FadeOutAll()
	{
		foreach (SpriteFadeInOut f in SpriteListFadeInOut) {
			f.FadeOut();
		}
	}

	/// <summary>
	/// Fades the in.
	/// </summary>
	/// <param name="exitNow">Exit now.</param>
	public void FadeIn(System.Action exitNow) 
	{
		OnFadeIn = exitNow;
		FadeIn ();
	}
	/// <summary>
	/// Fades the out.
	/// </summary>
	/// <param name="exitNow">Exit now.</param>
	public void FadeOut(System.Action exitNow) 
	{
		OnFadeOut = exitNow;
		FadeOut ();
	}
}
