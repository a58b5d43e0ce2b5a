/*
 * Drives the loading panel's look: it registers the first instance for LoadingScreen to use,
 * writes the localized caption, and each frame ties both particle tints' alpha to the panel's
 * CanvasGroup alpha so the particles fade in and out with the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Loading : MonoBehaviour
{
    public TextMeshProUGUI label;
    public string LoadingText;
    public Image FillBar;
    public CanvasGroup CanvasGroup;
    public Image Black;
    public Renderer ParticleSystemRenderer;
    public ParticleSystem ParticleHalo;
    public Renderer ParticleHaloRenderer;
    public static Loading instance;

    private void Awake()
    {
        // Only the first instance registers and zeroes the tints; later ones leave instance
        // unchanged.
        if (!instance)
        {
            instance = this;
            this.ParticleSystemRenderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0));
            this.ParticleHaloRenderer.material.SetColor("_TintColor", new Color(1f, 1f, 1f, 0));

        }
    }

    // Use this for initialization
    void Start ()
    {
        this.CanvasGroup.alpha = 0;
        this.LoadingText = I2.Loc.LocalizationManager.GetTranslation("loading");
        // The dots are appended unless the translation already holds "...".
        this.label.text = this.LoadingText.Contains("...") ? this.LoadingText : this.LoadingText + "...";

        // Moving the cursor to last sibling draws it above the loading panel.
        Main.main.GameCursor.transform.SetAsLastSibling();
    }
	
	// Update is called once per frame
	void Update ()
    {
        this.ParticleSystemRenderer.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, this.CanvasGroup.alpha));
        this.ParticleHaloRenderer.material.SetColor("_TintColor", new Color(1f, 1f, 1f, this.CanvasGroup.alpha));
    }
}
