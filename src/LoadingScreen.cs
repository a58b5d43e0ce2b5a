/*
 * Runs a scene change through an intermediate "loading" scene. LoadLevel records the target in
 * statics, fades to black and opens that scene; there Start runs the LoadScene coroutine, which
 * fades the panel in, starts the target load with activation held, animates a bar and halo, fades
 * out, then ExitNow lets the new scene activate.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour
{
    public static string LevelToLoad = "mainmenu";
    public static bool LoadingNow;
    public static string LasttLevelLoaded = "";
    public static string NeedBackTo = "";
    private AsyncOperation async;
    public Loading Loading;

    public void Awake()
    {
        // Uses the panel registered by Loading.Awake, so the loading scene must contain a Loading
        // object.
        this.Loading = global::Loading.instance;
    }

    private void Start()
    {
        MasterAudio.ChangePlaylistByName("Ambience", "Night");
        MasterAudio.FadeAllPlaylistsToVolume(1, 1);

        Resources.UnloadUnusedAssets();
        StartCoroutine(LoadScene());
    }

    public void ExitNow()
    {
        // Allowing activation here is what finally swaps in the target scene; the bar is reset for
        // the next load.
        this.Loading.FillBar.fillAmount = 0;
        Main.main.BlockedUITickCount = 0.5f;
        LoadingScreen.LoadingNow = false;
        this.async.allowSceneActivation = true;
        Main.main.FadeOutBlack();
        Dialogs.CloseModals();
        Main.main.BlockedUITickCount = 0;
        UIDisableInput.Enabled = true;
        UIDisableInput.Enabled = false;
    }

    public void OnEnable()
    {
        this.Loading.CanvasGroup.alpha = 0;
    }

    public static void LoadLevel(string _Level)
    {
        // Credits is not recorded as the last level, so returning from it uses the level before.
        if (_Level != "credits")
        {
            LoadingScreen.LasttLevelLoaded = _Level;
        }

        LoadingScreen.LoadingNow = true;
        LoadingScreen.LevelToLoad = _Level;
        Main.main.SetBlockedUITickCount(100);
        Dialogs.Modals.Clear();

        LevelToLoad = _Level;

        // The loading scene opens only after the fade to black finishes.
        Main.main.FadeInBlack(delegate ()
        {
            SceneManager.LoadScene("loading");
        });
    }

    public void Update()
    {

    }

    private IEnumerator LoadScene()
    {
        Loading.Black.color = new Color(0, 0, 0, 0);
        this.Loading.CanvasGroup.DOFade(1, 0.5f);

        this.Loading.ParticleHalo.transform.localPosition = new Vector3(-273, -17.2f, 0);
        this.Loading.ParticleHalo.Play();
        this.Loading.ParticleHalo.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.5f);

        this.Loading.Black.DOFade(0.5f, 0.5f);
        yield return new WaitForSeconds(0.5f);

        // While allowSceneActivation is false, Unity holds the load and its progress stops at 0.9,
        // which is why the first loop ends there.
        this.async = SceneManager.LoadSceneAsync(LevelToLoad);
        this.async.allowSceneActivation = false;

        // The bar moves at most 0.01 per step and never passes the real progress, giving smooth
        // movement instead of jumps.
        float FakeProgress = 0;

        while (FakeProgress < 0.90f)
        {
            if (FakeProgress < async.progress)
            {
                FakeProgress += 0.01f;
            }

            this.Loading.FillBar.fillAmount = FakeProgress;

            // The halo follows the bar: x = 527 * p - 273, so p = 0 puts it at -273 and p = 1 at
            // 254.
            this.Loading.ParticleHalo.transform.localPosition = new Vector3(527 * FakeProgress - 273, -17.2f, 0);

            yield return new WaitForSeconds(0.01f);
        }

        // The last tenth always runs, about 10 steps, because the held load reports no further
        // progress.
        while (FakeProgress < 1)
        {
            FakeProgress += 0.01f;

            this.Loading.FillBar.fillAmount = FakeProgress;

            this.Loading.ParticleHalo.transform.localPosition = new Vector3(527 * FakeProgress - 273, -17.2f, 0);

            yield return new WaitForSeconds(0.01f);
        }

        this.Loading.ParticleHalo.Stop();
        this.Loading.ParticleHalo.transform.localPosition = new Vector3(-273, -17.2f, 0);
        this.Loading.ParticleHalo.gameObject.SetActive(false);

        this.Loading.Black.DOFade(0, 0.5f);
        this.Loading.CanvasGroup.DOFade(0, 0.5f).SetDelay(0.5f);

        // Waits out both fades (0.5 s plus a 0.5 s delayed 0.5 s fade) before activating the
        // scene.
        yield return new WaitForSeconds(1f);
        this.ExitNow();
    }
}
