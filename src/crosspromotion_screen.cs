/*
 * Runs the cross-promotion screen's contact buttons and its close fade, and refreshes the cached
 * game list in the background. UpdateCrossPromotion downloads games.txt from UpdateUrl into
 * persistent data and fetches any missing icon and banner images. After that loop it sets the
 * CrossUpdated preference, which makes crosspromotion_games prefer the downloaded copy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using System.IO;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class crosspromotion : MonoBehaviour {

	[Header("Config")]
	public string UpdateUrl = "http://www.studio.example/crosspromotion/";

	[Header("Runtime")]
	public bool Closing;

	[Header("Editor")]
	public CanvasGroup CrossGroup;
	public string Email;
	public string FacebookURL;
	public string TwitterURL;

	// Use this for initialization
	void Start () {
		// Started on Main.main rather than on this object, so the download keeps running after
		// this screen is disabled or unloaded, as long as Main.main lives.
		Main.main.StartCoroutine (UpdateCrossPromotion ());
	}
	
	// Update is called once per frame
	void Update () {
		if (Closing) {
			// Fades at 2 per second, so full opacity reaches 0 in 0.5 s, and then the group is
			// deactivated.
			CrossGroup.alpha -= Time.deltaTime * 2;
		}
		if (CrossGroup.alpha <= 0) {
			CrossGroup.gameObject.SetActive (false);
		}
	}

	public void SendEmail()
	{
		SendMailCrossPlatform.SendEmail(Email, Application.productName, "");
		MasterAudio.PlaySound("sfx-click");
	}

	public void Facebook()
	{
		Application.OpenURL(FacebookURL);
		MasterAudio.PlaySound("sfx-click");
	}
	public void Twitter()
	{
		Application.OpenURL(TwitterURL);
		MasterAudio.PlaySound("sfx-click");
	}

	public void Close()
	{
		Closing = true;
		MasterAudio.PlaySound("sfx-click");
		LoadingScreen.LoadLevel("mainmenu");
	}

	public IEnumerator UpdateCrossPromotion()
	{
		//Update Games List
		var Games = new cross_games();
		Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "crosspromotion/"));
		Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "crosspromotion/iconsbanners"));
		WWW www = new WWW(UpdateUrl + "games.txt");
		yield return www;
		// A failed download keeps the cached list and images.
		if (!string.IsNullOrEmpty(www.error)) yield break;
		JsonUtility.FromJsonOverwrite(www.text, Games);
		// The raw response is stored as-is, to be parsed again by crosspromotion_games.
		File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "crosspromotion/games.txt"), www.bytes);
		var avatarFolder = Path.GetFullPath(Path.Combine(Application.persistentDataPath, "crosspromotion/iconsbanners/"));
		foreach (cross_game g in Games.Games) 
		foreach (string image in new[] { g.AvatarImageName, g.BannerImageName })
		{
			var imageName = Path.GetFullPath(Path.Combine(Application.persistentDataPath, "crosspromotion/iconsbanners/" + image));
			// GetFullPath resolves any ".." in the name, so only names that stay inside
			// iconsbanners and do not resolve to the folder itself pass.
			if (!imageName.StartsWith(avatarFolder, System.StringComparison.Ordinal) || imageName.Length == avatarFolder.Length)
			{
				Debug.Log("CrossPromotion - Skipping avatar with invalid name - " + image);
				continue;
			}
			// Images already on disk are not downloaded again. A failed download writes nothing
			// and is retried on the next run.
			if (!File.Exists(imageName + ".png")) 
			{
				Debug.Log("Downloading - " + UpdateUrl + "/avatar/" + image);
				WWW imageDownload = new WWW(UpdateUrl + "/avatar/" + image);
				yield return imageDownload;
				if (string.IsNullOrEmpty(imageDownload.error))
					File.WriteAllBytes(imageName + ".png", imageDownload.bytes);
				imageDownload.Dispose();
			}
		}
		PlayerPrefs.SetInt("CrossUpdated", 1);
		Debug.Log("CrossPromotion - Update Completed");
	}
}
