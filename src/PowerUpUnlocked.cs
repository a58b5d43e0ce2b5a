/*
 * Shows a help panel pointing at a newly unlocked power-up: Show places the panel and its mask by
 * that power-up's button, then reveals the arrow once the dialog fade completes; Close fades the
 * arrow out before hiding the panel.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;

public class PowerUpUnlocked : MonoBehaviour
{
    public TextMeshProUGUI labelText;
    public ArrowHelp Arrow;
    public RectTransform Mask;

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void Show(string helpTag, LevelPowerUps powerup, float ArrowOffSetY = 0, float ArrowOffSetX = 500)
    {
        this.labelText.text = I2.Loc.LocalizationManager.GetTranslation(helpTag);

        // Only y changes, placing the panel 250 units below the power-up's button in world space.
        this.transform.position = new Vector3(this.transform.position.x, LevelPowerUpBar.instance.GetPowerUp(powerup).transform.position.y - 250, this.transform.position.z);

        this.Arrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(ArrowOffSetX, ArrowOffSetY);
        this.Mask.transform.position = LevelPowerUpBar.instance.GetPowerUp(powerup).transform.position;

        // The arrow stays hidden until the dialog's fade-in callback shows it.
        this.Arrow.gameObject.SetActive(false);
        Dialogs.ShowDialog(this.GetComponent<Dialog>(), 2, ShowDialogEffect.Fade, delegate ()
        {
            this.Arrow.Show(Arrow.transform.position, Arrow.GetComponent<ArrowHelp>().Offset, Vector3.zero);
        });
    }

    public void Close()
    {
        // Blocks input during the 0.5 s arrow fade so the panel is not used while closing.
        Main.main.SetBlockedUITickCount(0.5f);
        // The panel is deactivated and the dialog closed only after the arrow reaches zero alpha.
        DOTween.ToAlpha(() => Arrow.GetComponent<Image>().color, x => Arrow.GetComponent<Image>().color = x, 0, 0.5f).OnComplete(delegate ()
        {
            this.gameObject.SetActive(false);

            Dialogs.CloseDialog(this.GetComponent<Dialog>());
        });
    }

    public void OnDisable()
    {
        Debug.Log("Disable");
    }
}
