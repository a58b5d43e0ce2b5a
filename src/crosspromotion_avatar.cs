/*
 * Fills one cross-promotion tile from its cross_game: the title, a localized discount label and a
 * new-game badge, then an icon and a banner loaded asynchronously from the iconsbanners subfolder
 * of crosspromotion_games.instance.Folder. Configure must run after Game is set, and it starts
 * both loader coroutines. When a banner arrives while the shared crosspromotion_games has no
 * current avatar, this tile selects itself and shows its banner, so the first banner to load
 * becomes the initial selection.
 */
using I2.Loc;
using System.Collections;
using System.IO;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class crosspromotion_avatar : MonoBehaviour {
	
	public cross_game Game;
	public Image GameImage;
	public Sprite BannerSprite;
	public TMPro.TextMeshProUGUI LabelTitle;
	public RectTransform NewGame;
	public TMPro.TextMeshProUGUI OffPorcentage;

	void Start () {
		
	}

	void Update () 
	{
	}

	public void Configure()
	{
		LabelTitle.text = Game.Name;
		// The translated format string receives DiscountPorcentage as its numeric argument.
		OffPorcentage.SetText(LocalizationManager.GetTranslation("discountporcentage", true, 0, true, false, null, null), Game.DiscountPorcentage);
		OffPorcentage.transform.parent.gameObject.SetActive(Game.DiscountPorcentage > 0);

		NewGame.gameObject.SetActive(Game.New);
		StartCoroutine(LoadSprite());
		StartCoroutine (LoadBanner());
	}

	protected IEnumerator LoadSprite ()
    {
		string localFilePath;
		if (crosspromotion_games.instance.IsRunningOnMobile && crosspromotion_games.instance.CrossFromGameNotInternet) 
		{
			localFilePath = Path.Combine (crosspromotion_games.instance.Folder, "iconsbanners/") + Game.AvatarImageName + ".png";
		} else {
			localFilePath = "file:///" + Path.Combine (crosspromotion_games.instance.Folder, "iconsbanners/") + Game.AvatarImageName + ".png";
		}
		Debug.Log ("Loading Icon from - " + localFilePath);
		var localFile = new WWW (localFilePath);
		yield return localFile;
		var t = localFile.texture;
		localFile.Dispose();
		if (t != null) 
		{
			// The sprite spans the whole texture, with its pivot at the bottom-left corner
			// (Vector2.zero).
			GameImage.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.zero);
		}
	}
	protected IEnumerator LoadBanner ()
	{
		Debug.Log (("LoadBanner - " + Game.Name + " OnMobile = " + crosspromotion_games.instance.IsRunningOnMobile.ToString()));
		string localFilePath;
		if (crosspromotion_games.instance.IsRunningOnMobile && crosspromotion_games.instance.CrossFromGameNotInternet) 
		{
			localFilePath = Path.Combine (crosspromotion_games.instance.Folder, "iconsbanners/") + Game.BannerImageName + ".png";
		} else {
			localFilePath = "file:///" + Path.Combine (crosspromotion_games.instance.Folder, "iconsbanners/") + Game.BannerImageName + ".png";
		}
		var localFile = new WWW(localFilePath);
		yield return localFile;
		var t = localFile.texture;
		localFile.Dispose();
		BannerSprite = Sprite.Create (t, new Rect (0, 0, t.width, t.height), Vector2.zero);
		yield return new WaitForFixedUpdate ();
		// OpenGameLink sets CurrentAvatar through ShowAvatarsBanner, so tiles whose banners arrive
		// later skip this block.
		if (crosspromotion_games.instance.CurrentAvatar == null) 
		{
			Debug.Log (("Fade In Banner - " + Game.Name));
			OpenGameLink ();
			crosspromotion_games.instance.Banner.sprite = BannerSprite;
			crosspromotion_games.instance.FadeInBanner();
		}
	}

	public Texture2D LoadPNG(string filePath) 
	{
		Texture2D tex = null;
		// Returns null when the file does not exist.
		if (File.Exists(filePath))
		{
			Debug.Log("Load PNG from Disk : " + filePath);
			byte[] fileData = File.ReadAllBytes(filePath);
			tex = new Texture2D(2, 2);
			tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.
		}
		return tex;
	}

	public void OpenGameLink()
	{
		// Selects this tile by its index in Avatars, so Left and Right continue from here.
		crosspromotion_games.instance.CurrentAvatarPos = crosspromotion_games.instance.Avatars.IndexOf(this);
		crosspromotion_games.instance.ShowAvatarsBanner();
	}
}
