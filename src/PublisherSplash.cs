/*
 * Shows up to three splash images from StreamingAssets while the "splash" scene loads in the
 * background, then lets that scene activate. Start launches the three image loaders and the scene
 * load as coroutines. Update counts time and, whenever the Black fader is fully clear, steps
 * SplashNow forward. For steps 2 and 3 it fades to black and swaps the sprite through ShowSplash2
 * or ShowSplash3. After the last step it sets Completed and fades in, and GoToMenu releases the
 * held scene. A key press cuts the current wait short.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PublisherSplash : MonoBehaviour
{
	private void Start()
	{
		this.Splash1File = Application.streamingAssetsPath + "/splash1.jpg";
		this.Splash2File = Application.streamingAssetsPath + "/splash2.jpg";
		this.Splash3File = Application.streamingAssetsPath + "/splash3.jpg";
		// On plain file paths these loaders finish inside StartCoroutine; on WWW paths they finish
		// on later frames.
		base.StartCoroutine("LoadSplash1");
		base.StartCoroutine("LoadSplash2");
		base.StartCoroutine("LoadSplash3");
		this.Black.gameObject.SetActive(true);
		this.Black.FadeOut();
		this.LoadingMain = false;
		base.StartCoroutine(this.LoadSplash());
	}

	private IEnumerator LoadSplash1()
	{
		// Paths with a scheme, as StreamingAssets has on some platforms, must go through WWW;
		// plain paths are read straight from disk. Each read of www.texture makes a new texture,
		// so it is read once.
		if (this.Splash1File.Contains("://"))
		{
			WWW www = new WWW(this.Splash1File);
			yield return www;
			Texture2D texture = www.texture;
			www.Dispose();
			if (texture)
			{
				// A pixelsPerUnit of 1 with a centred pivot gives one world unit per texel.
				this.Splash1 = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1f);
			}
		}
		else
		{
			// LoadImage resizes the 2x2 placeholder to the image's size, so the sprite rect below
			// uses the real dimensions.
			Texture2D texture2D = new Texture2D(2, 2);
			if (File.Exists(this.Splash1File))
			{
				ImageConversion.LoadImage(texture2D, File.ReadAllBytes(this.Splash1File));
				this.Splash1 = Sprite.Create(texture2D, new Rect(0f, 0f, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f), 1f);
			}
		}
		// Only the first image is shown on load; images 2 and 3 are shown by ShowSplash2 and
		// ShowSplash3 when Update reaches them.
		this.SplashSprites.sprite = this.Splash1;
		yield break;
	}

	private IEnumerator LoadSplash2()
	{
		if (this.Splash2File.Contains("://"))
		{
			WWW www = new WWW(this.Splash2File);
			yield return www;
			Texture2D texture = www.texture;
			www.Dispose();
			if (texture)
			{
				this.Splash2 = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1f);
			}
		}
		else
		{
			Texture2D texture2D = new Texture2D(2, 2);
			if (File.Exists(this.Splash2File))
			{
				ImageConversion.LoadImage(texture2D, File.ReadAllBytes(this.Splash2File));
				this.Splash2 = Sprite.Create(texture2D, new Rect(0f, 0f, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f), 1f);
			}
		}
		yield break;
	}

	private IEnumerator LoadSplash3()
	{
		if (this.Splash3File.Contains("://"))
		{
			WWW www = new WWW(this.Splash3File);
			yield return www;
			Texture2D texture = www.texture;
			www.Dispose();
			if (texture)
			{
				this.Splash3 = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1f);
			}
		}
		else
		{
			Texture2D texture2D = new Texture2D(2, 2);
			if (File.Exists(this.Splash3File))
			{
				ImageConversion.LoadImage(texture2D, File.ReadAllBytes(this.Splash3File));
				this.Splash3 = Sprite.Create(texture2D, new Rect(0f, 0f, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f), 1f);
			}
		}
		yield break;
	}

	private void Update()
	{
		if (!this.Completed)
		{
			this.Delay += Time.deltaTime;
			// Steps only after more than 2 s, and only while the overlay alpha is exactly 0, so no
			// step starts during a fade.
			if (this.Delay > 2f && !this.Completed && this.Black._spriteNative.color.a == 0f)
			{
				this.Delay = 0f;
				this.SplashNow++;
				// If Splash2 is missing, step 2 falls through to the finish below, so Splash3 is
				// not shown either.
				if (this.SplashNow == 2 && this.Splash2)
				{
					this.Black.FadeIn(new Action(this.ShowSplash2));
					return;
				}
				if (this.SplashNow == 3 && this.Splash3)
				{
					this.Black.FadeIn(new Action(this.ShowSplash3));
					return;
				}
				if (!this.LoadingMain)
				{
					this.Completed = true;
					this.Black.FadeIn(new Action(this.GoToMenu));
				}
				else
				{
					// A Delay of 3.5 is already past 2, so the check fires again on the next
					// frame, polling until LoadingMain is false.
					this.Delay = 3.5f;
				}
			}
			// A key press after 1 s sets Delay to 4, so the step above runs on the next frame.
			if (Input.anyKeyDown && this.Black._spriteNative.color.a == 0f && this.Delay > 1f)
			{
				this.Delay = 4f;
			}
		}
	}

	private void ShowSplash3()
	{
		this.SplashSprites.sprite = this.Splash3;
		this.Black.FadeOut();
	}

	private void ShowSplash2()
	{
		this.SplashSprites.sprite = this.Splash2;
		this.Black.FadeOut();
	}

	public void GoToMenu()
	{
		// The load from LoadSplash has been held back from activating; allowing it completes the
		// switch to the "splash" scene.
		this.async.allowSceneActivation = true;
	}

	private IEnumerator LoadSplash()
	{
		this.async = SceneManager.LoadSceneAsync("splash");
		this.async.allowSceneActivation = false;
		// While activation is held the operation does not finish, so PodeSair becomes true only
		// after GoToMenu.
		yield return this.async;
		this.PodeSair = true;
		yield break;
	}

	public SpriteFadeInOut Black;

	private bool Completed;

	private float Delay;

	public Sprite Splash1;

	private string Splash1File;

	public Sprite Splash2;

	private string Splash2File;

	public Sprite Splash3;

	private string Splash3File;

	public SpriteRenderer SplashSprites;

	private AsyncOperation async;

	public bool LoadingMain = true;

	public bool PodeSair;

	public int SplashNow = 1;
}
