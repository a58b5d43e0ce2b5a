/*
 * Fades the logo in, holds it, fades it out and then loads the main menu; a click before the
 * fade-out starts skips ahead.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DarkTonic.MasterAudio;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class Splash : MonoBehaviour
{
    public SpriteRenderer Logo;
    public bool Saindo;

    private void Start()
    {
        Logo.color = new Color(1, 1, 1, 0);
        Logo
            .DOColor(new Color(1, 1, 1, 1), 1f)
            .SetDelay(0.5f);

        Logo
            .DOColor(new Color(1, 1, 1, 0), 1f)
            .SetDelay(4)
            .OnComplete(() => {
                LoadingScreen.LoadLevel("mainmenu");
            }).OnStart(() => { Saindo = true; });
    }
    private void Update()
    {
        // Saindo turns true once a fade-out starts, so later clicks are ignored. DOKill drops the
        // pending delayed fade before the quicker one replaces it.
        if (Input.GetMouseButtonDown(0) && !Saindo)
        {
            Logo.DOKill();
            Logo
            .DOColor(new Color(1, 1, 1, 0), 1f)
            .OnComplete(() => {
                LoadingScreen.LoadLevel("mainmenu");
            }).OnStart(() => { Saindo = true; });
        }
    }
}
