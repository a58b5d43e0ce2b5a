using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

// Token: 0x0200013A RID: 314
public class PublisherSplash : MonoBehaviour
{
	// Token: 0x06000D3F RID: 3391 RVA: 0x000661F0 File Offset: 0x000643F0
	private void Start()
	{
		this.Splash1File = Application.streamingAssetsPath + "/splash1.jpg";
		this.Splash2File = Application.streamingAssetsPath + "/splash2.jpg";
		this.Splash3File = Application.streamingAssetsPath + "/splash3.jpg";
		base.StartCoroutine("LoadSplash1");
		base.StartCoroutine("LoadSplash2");
		base.StartCoroutine("LoadSplash3");
		this.Black.gameObject.SetActive(true);
		this.Black.FadeOut();
		this.LoadingMain = false;
		// Only after this line is LoadingMain false, so Update can finish the sequence at once;
		// the scene load starts now but stays inactive until GoToMenu.
		base.StartCoroutine(this.LoadSplash());
	}

	// Token: 0x06000D40 RID: 3392 RVA: 0x0000A1F8 File Offset: 0x000083F8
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
				this.Splash1 = Sprite.Create(texture, new Rect(0f, 0f, (float)texture.width, (float)texture.height), new Vector2(0.5f, 0.5f), 1f);
			}
		}
		else
		{
			// The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded image.
			Texture2D texture2D = new Texture2D(2, 2);
			if (File.Exists(this.Splash1File))
			{
				ImageConversion.LoadImage(texture2D, File.ReadAllBytes(this.Splash1File));
				this.Splash1 = Sprite.Create(texture2D, new Rect(0f, 0f, (float)texture2D.width, (float)texture2D.height), new Vector2(0.5f, 0.5f), 1f);
			}
		}
		// Only the first splash is put on screen here; the second and third are shown later by the
		// fade callbacks in Update.
		this.SplashSprites.sprite = this.Splash1;
		yield break;
	}

	// Token: 0x06000D41 RID: 3393 RVA: 0x0000A207 File Offset: 0x00008407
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
				this.Splash2 = Sprite.Create(texture, new Rect(0f, 0f, (float)texture.width, (float)texture.height), new Vector2(0.5f, 0.5f), 1f);
			}
		}
		else
		{
			Texture2D texture2D = new Texture2D(2, 2);
			if (File.Exists(this.Splash2File))
			{
				ImageConversion.LoadImage(texture2D, File.ReadAllBytes(this.Splash2File));
				this.Splash2 = Sprite.Create(texture2D, new Rect(0f, 0f, (float)texture2D.width, (float)texture2D.height), new Vector2(0.5f, 0.5f), 1f);
			}
		}
		yield break;
	}

	// Token: 0x06000D42 RID: 3394 RVA: 0x0000A216 File Offset: 0x00008416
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
				this.Splash3 = Sprite.Create(texture, new Rect(0f, 0f, (float)texture.width, (float)texture.height), new Vector2(0.5f, 0.5f), 1f);
			}
		}
		else
		{
			Texture2D texture2D = new Texture2D(2, 2);
			if (File.Exists(this.Splash3File))
			{
				ImageConversion.LoadImage(texture2D, File.ReadAllBytes(this.Splash3File));
				this.Splash3 = Sprite.Create(texture2D, new Rect(0f, 0f, (float)texture2D.width, (float)texture2D.height), new Vector2(0.5f, 0.5f), 1f);
			}
		}
		yield break;
	}

	// Token: 0x06000D43 RID: 3395 RVA: 0x00066338 File Offset: 0x00064538
	private void Update()
	{
		if (!this.Completed)
		{
			this.Delay += Time.deltaTime;
			// Steps forward only when the black cover is fully clear (alpha exactly 0), so a fade
			// in progress is never cut off; each splash stays at least 2 seconds.
			if (this.Delay > 2f && !this.Completed && this.Black._spriteNative.color.a == 0f)
			{
				this.Delay = 0f;
				this.SplashNow++;
				// A splash whose sprite is null is skipped, and the sequence falls through to the
				// menu.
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
					// Setting Delay above 2 makes the next frame check again at once, so this
					// waits until the scene load allows moving on.
					this.Delay = 3.5f;
				}
			}
			// A key press after the first second sets Delay past 2, skipping the rest of this
			// splash on the next frame.
			if (Input.anyKeyDown && this.Black._spriteNative.color.a == 0f && this.Delay > 1f)
			{
				this.Delay = 4f;
			}
		}
	}

	// Token: 0x06000D44 RID: 3396 RVA: 0x0000A225 File Offset: 0x00008425
	private void ShowSplash3()
	{
		this.SplashSprites.sprite = this.Splash3;
		this.Black.FadeOut();
	}

	// Token: 0x06000D45 RID: 3397 RVA: 0x0000A243 File Offset: 0x00008443
	private void ShowSplash2()
	{
		this.SplashSprites.sprite = this.Splash2;
		this.Black.FadeOut();
	}

	// Token: 0x06000D46 RID: 3398 RVA: 0x0000A261 File Offset: 0x00008461
	public void GoToMenu()
	{
		// Lets the scene held back in LoadSplash activate; it needs LoadSplash to have already
		// run.
		this.async.allowSceneActivation = true;
	}

	// Token: 0x06000D47 RID: 3399 RVA: 0x0000A26F File Offset: 0x0000846F
	private IEnumerator LoadSplash()
	{
		this.async = SceneManager.LoadSceneAsync("splash");
		// Holding activation keeps the loaded scene back until the last fade ends; while it is
		// held the operation stops short of done.
		this.async.allowSceneActivation = false;
		yield return this.async;
		this.PodeSair = true;
		yield break;
	}

	// Token: 0x04000FAA RID: 4010
	public SpriteFadeInOut Black;

	// Token: 0x04000FAB RID: 4011
	private bool Completed;

	// Token: 0x04000FAC RID: 4012
	private float Delay;

	// Token: 0x04000FAD RID: 4013
	public Sprite Splash1;

	// Token: 0x04000FAE RID: 4014
	private string Splash1File;

	// Token: 0x04000FAF RID: 4015
	public Sprite Splash2;

	// Token: 0x04000FB0 RID: 4016
	private string Splash2File;

	// Token: 0x04000FB1 RID: 4017
	public Sprite Splash3;

	// Token: 0x04000FB2 RID: 4018
	private string Splash3File;

	// Token: 0x04000FB3 RID: 4019
	public SpriteRenderer SplashSprites;

	// Token: 0x04000FB4 RID: 4020
	private AsyncOperation async;

	// Token: 0x04000FB6 RID: 4022
	public bool LoadingMain = true;

	// Token: 0x04000FB7 RID: 4023
	public bool PodeSair;

	// Token: 0x04000FB8 RID: 4024
	public int SplashNow = 1;
}
