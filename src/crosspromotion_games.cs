/*
 * Loads the cross-promotion game list as JSON, builds an avatar tile for each game that has the
 * configured publisher's platform, and lets the player browse their banners. Start picks the
 * source: the downloaded list once a previous update succeeded, else the bundled list in streaming
 * assets, else it loads the main menu. CurrentAvatarPos indexes Avatars and is moved by Left,
 * Right and the avatars themselves. ShowAvatarsBanner turns that index into CurrentAvatar and the
 * matching button set.
 */
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using DG.Tweening;

public class crosspromotion_games : MonoBehaviour {
	
	[Header("Runtime")]
	public List<crosspromotion_avatar> Avatars = new List<crosspromotion_avatar>();
	public string CurrentGameName;
	public cross_games Games = new cross_games();
	public static crosspromotion_games instance;
	public int CurrentAvatarPos = -1;

	[Header("Editor")]
	public Image Banner;
	public RectTransform btMoreInfo;
	public RectTransform btPlayFree;
	public RectTransform btPlayNow;
	
	public Transform GamesArea;

	public bool CrossFromGameNotInternet;
	public bool IsRunningOnMobile;
	public string Folder;
	public crosspromotion_avatar CurrentAvatar;
	public void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		var bundledGamesList = Path.Combine(Application.streamingAssetsPath, "crosspromotion/") + "games.txt";
		var downloadedGamesList = Path.Combine(Application.persistentDataPath, "crosspromotion/games.txt");
		if (PlayerPrefs.GetInt("CrossUpdated", 0) == 1 && File.Exists(downloadedGamesList)) {
			Folder = Path.GetDirectoryName(downloadedGamesList);
			CrossFromGameNotInternet = false;
			StartCoroutine (LoadGames (downloadedGamesList));
		} else if (File.Exists (bundledGamesList) || bundledGamesList.Contains ("://") || bundledGamesList.Contains ("jar:")) {
			IsRunningOnMobile = bundledGamesList.Contains ("://") || bundledGamesList.Contains ("jar:");
			CrossFromGameNotInternet = true;
			Folder = Path.GetDirectoryName (bundledGamesList);
			StartCoroutine (LoadGames (bundledGamesList));
		} else {
			LoadingScreen.LoadLevel("mainmenu");
		}
	}

	public void FadeInBanner()
	{
		Banner.color = new Color (1, 1, 1, 0);
		Banner.DOFade (1, 1);
	}

	private IEnumerator LoadGames(string gamesList)
	{
		string gameText;
        if (gamesList.Contains("://") || gamesList.Contains("jar:"))
        {
            WWW www = new WWW(gamesList);
            yield return www;
            gameText = www.text;
            www.Dispose();
        }
        else
        {
			gameText = File.ReadAllText(gamesList);
        }
		JsonUtility.FromJsonOverwrite(gameText, Games);
		CreateGameListAvatars ();
	}

	private void CreateGameListAvatars()
	{
		int countGames = 0;
		// Seeds UnityEngine.Random from the current millisecond (0–999) before Shuffle runs on the
		// list.
		UnityEngine.Random.seed = DateTime.Now.Millisecond;
		Games.Games.Shuffle();
		// Walking backwards while inserting at index 0 keeps Avatars in list order: games A, B, C
		// are inserted as C, then B, then A, giving A, B, C.
		for (int i = Games.Games.Count - 1; i >= 0; i--) 
		{
			cross_game g = Games.Games[i];
			if (g.HavePlatform (Main.main.Config.Publisher)) 
			{
				crosspromotion_avatar newAvatar = ((GameObject)Instantiate (Resources.Load ("Avatar"))).GetComponent<crosspromotion_avatar> ();
				newAvatar.name = g.Name;
				newAvatar.Game = g;
				newAvatar.transform.SetParent (GamesArea);
				newAvatar.Configure ();
				Avatars.Insert (0, newAvatar);
				countGames++;
			}
			// Width grows by 180 per tile with a floor of 946, so 3 tiles give 946 and 6 give
			// 1080.
			GamesArea.GetComponent<RectTransform> ().sizeDelta = new Vector2 (Mathf.Max (946, countGames * 180), GamesArea.GetComponent<RectTransform> ().sizeDelta.y);
		}
	}

	// Update is called once per frame
	void Update () 
	{
	}


	public void Left()
	{
		CurrentAvatarPos--;
		// Wraps around: with 3 avatars, Left from 0 goes to 2 and Right from 2 goes to 0.
		if (CurrentAvatarPos < 0) {
			CurrentAvatarPos = Avatars.Count - 1;
		}
		ShowAvatarsBanner ();
	}

	public void Right()
	{
		CurrentAvatarPos++;
		if (CurrentAvatarPos > Avatars.Count - 1) {
			CurrentAvatarPos = 0;
		}
		ShowAvatarsBanner ();
	}

	public void ShowAvatarsBanner()
	{
		if (Avatars.Count > 0) 
		{
			CurrentAvatar = Avatars [CurrentAvatarPos];
			Banner.sprite = CurrentAvatar.BannerSprite;
			// Exactly one button shows: Play Now for this very game, otherwise Play Free or More
			// Info depending on IsFree.
			btPlayFree.gameObject.SetActive(!SameName() && CurrentAvatar.Game.IsFree());
			btMoreInfo.gameObject.SetActive(!SameName() && !CurrentAvatar.Game.IsFree());
			btPlayNow.gameObject.SetActive(SameName());
		}
	}

	public bool SameName()
	{
		// Also accepts the product name with " -" turned into ":", so a product named "Foo - Bar"
		// matches a game named "Foo: Bar".
		return CurrentAvatar.Game.Name == Application.productName || CurrentAvatar.Game.Name == Application.productName.Replace(" -", ":");
	}

	public void PlayItFree()
	{
		Application.OpenURL(CurrentAvatar.Game.GetLink());
	}
}
