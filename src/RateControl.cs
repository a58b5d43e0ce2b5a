/*
 * Decides when to ask the player to rate the app and opens the matching store page. Awake loads
 * the counters from PlayerPrefs, and Start logs a launch and starts a poll that runs once per
 * second. LogStart and LogEvent bump a counter and call Save, which sets NeedShowRateScreen when a
 * threshold is reached and writes the counters back. The poll shows formRate once that flag is set
 * and the scene and UI allow it. RateNow and ShowMoreGames choose a link from the configured
 * publisher, and RateNow also stops any further prompts.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class RateControl : MonoBehaviour
{
    const string kUniRateiOSAppStoreURLFormat = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id=";
    const string kUniRateiOS7AppStoreURLFormat = "itms-apps://itunes.apple.com/app/id";
    const string kUniRateAndroidMarketURLFormat = "market://details?id=";
    const string kUniRateAmazonAppstoreURLFormat = "amzn://apps/android?p=";

    /// <summary>
    /// Set in Awake; the static LogStart and LogEvent do nothing while it is unset.
    /// </summary>
    public static RateControl instance;

    [Header("Config")]
    public int EventsToShow = 10;
    public int StartsToShowFirstTime = 3;
    public int StartsToShowSecondTimeTime = 8;
    public List<string> LevelsToIgnore = new List<string>();
    public string LastVersionRated = "";
    public bool UseIgnoreLevelsList = true;

    [Header("Runtime")]
    public int EventCount;
    public int StartCount;
    public bool DontAsk;
    public int ShowCount;

    public formRate formRate;
    public bool NeedShowRateScreen;

    public string iOSAppID
    {
        get
        {
            // Only iOSFree gets the free ID; every other publisher, non-iOS ones included, gets
            // the full ID.
            if (Main.main.Config.Publisher != Publisher.iOSFree)
                return Main.main.Config.iOSAppIDFull;
            else
                return Main.main.Config.iOSAppIDFree;
        }
    }

    float iOSVersion
    {
        get
        {
            float version = -1;
            // For "iPhone OS 12.4" the prefix is stripped, the text before the first dot is "12",
            // and the result is 12. If parsing fails, TryParse writes 0 over the -1, so RateNow
            // falls back to the older link format.
            float.TryParse(SystemInfo.operatingSystem.Replace("iPhone OS ", "").Split('.')[0], out version);
            return version;
        }
    }

    void Awake()
    {
        instance = this;
        EventCount = PlayerPrefs.GetInt("EventCount");
        StartCount = PlayerPrefs.GetInt("StartCount");
        DontAsk = PlayerPrefs.GetInt("DontAsk") == 1;
        ShowCount = PlayerPrefs.GetInt("ShowCount");
        LastVersionRated = PlayerPrefs.GetString("LastVersionRated");
    }

    System.Collections.IEnumerator CheckRateScreen()
    {
        while (true)
        {
            if (NeedShowRateScreen)
                if (!LevelsToIgnore.Contains(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name) || !UseIgnoreLevelsList)
                    if (!Main.main.IsUiBlocked)
                    {
                        // Resets the switch so that turning off the ignore list lets through only
                        // one prompt.
                        UseIgnoreLevelsList = true;
                        formRate.Show();
                        NeedShowRateScreen = false;
                    }

            yield return new WaitForSeconds(1);
        }
    }

    void Start()
    {
        LogStart();
        // Runs after Awake has loaded the saved counts, so this launch is added to the stored
        // total.
        StartCoroutine(CheckRateScreen());
    }

    void Update()
    {
        // Editor-only shortcut that shows the form directly, without checking the counters or the
        // flag.
        if (Application.isEditor)
            if (Input.GetKeyDown(KeyCode.R))
                if (formRate)
                    formRate.Show();
    }

    internal static void LogStart()
    {
        if (instance)
        {
            instance.StartCount++;
            instance.Save();
        }
    }

    internal static void LogEvent()
    {
        if (instance)
        {
            instance.EventCount++;
            instance.Save();
        }
    }

    public void Save()
    {
        // Once DontAsk is set, no threshold is checked, but the counters are still saved. The
        // event check comes first and leaves ShowCount alone. With the defaults, the third start
        // sets ShowCount to 1; after that, eight more starts are needed for each later prompt.
        if (!DontAsk)
            if (EventCount == EventsToShow)
            {
                EventCount = 0;
                NeedShowRateScreen = true;
            }
            else if (StartCount >= StartsToShowFirstTime && ShowCount == 0)
            {
                StartCount = 0;
                ShowCount++;
                NeedShowRateScreen = true;
            }
            else if (StartCount >= StartsToShowSecondTimeTime && ShowCount > 0)
            {
                StartCount = 0;
                ShowCount++;
                NeedShowRateScreen = true;
            }

        PlayerPrefs.SetInt("EventCount", EventCount);
        PlayerPrefs.SetInt("StartCount", StartCount);
        PlayerPrefs.SetInt("DontAsk", DontAsk ? 1 : 0);
        PlayerPrefs.SetInt("ShowCount", ShowCount);
        PlayerPrefs.SetString("LastVersionRated", LastVersionRated);
    }

    public static void RateNow()
    {
        if (Main.main.Config.Publisher == Publisher.iOSFree || Main.main.Config.Publisher == Publisher.iOSFull)
        {
            // iOS 7 and later take the short app link; older or unparsed versions take the
            // review-page link. Both end with iOSAppID.
            var url = instance.iOSVersion >= 7.0f ? kUniRateiOS7AppStoreURLFormat + instance.iOSAppID : kUniRateiOSAppStoreURLFormat + instance.iOSAppID;
            Debug.Log("Rate iOS - " + url);
            Application.OpenURL(url);
        }
        if (Main.main.Config.Publisher == Publisher.GoogleAndroidFree || Main.main.Config.Publisher == Publisher.GoogleAndroidFull)
            Application.OpenURL(kUniRateAndroidMarketURLFormat + Application.identifier);

        if (Main.main.Config.Publisher == Publisher.AmazonAndroidFree || Main.main.Config.Publisher == Publisher.AmazonAndroidFull)
            Application.OpenURL(kUniRateAmazonAppstoreURLFormat + Application.identifier);

        // Runs for any publisher, even one with no link above, so the prompt never appears again.
        instance.DontAsk = true;
        instance.Save();
    }

    public static void ShowMoreGames()
    {
        // Publishers without a case of their own fall through to the default web link.
        switch (Main.main.Config.Publisher)
        {
            case Publisher.WindowsStore:
                Application.OpenURL("ms-windows-store://publisher/?name=Sample Studio");

                break;
            case Publisher.GoogleAndroidFree:
            case Publisher.GoogleAndroidFull:
                Application.OpenURL("market://search?q=pub:Sample Studio");
                break;
            case Publisher.AmazonAndroidFree:
            case Publisher.AmazonAndroidFull:
                Application.OpenURL(kUniRateAmazonAppstoreURLFormat + Application.identifier + "&showAll=1");
                break;
            case Publisher.iOSFree:
            case Publisher.iOSFull:
                Debug.Log("More Games iOS");
                Application.OpenURL("itms://itunes.apple.com/WebObjects/MZStore.woa/wa/viewArtist?artistId=ARTIST_ID");
                break;
            case Publisher.MacAppStore:
                Application.OpenURL("http://appstore.com/mac/samplestudio");
                break;
            default:
                Application.OpenURL("http://www.samplestudio.example");
                break;
        }
    }
}
