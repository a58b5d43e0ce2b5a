/*
 * Steps through three character models with Next and Prior, wrapping from 3 to 1 and back. Only
 * the selected model is shown, and its localized name is set.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SelectPlayer : MonoBehaviour
{
    public GameObject Char1;
    public GameObject Char2;
    public GameObject Char3;
    public int ActiveChar = 1;
    public TextMeshProUGUI labelName;

    void Start()
    {
        UpdateName();
    }

    void Update()
    {
        // Reapplied each frame, so a change to ActiveChar made from outside also takes effect.
        Char1.gameObject.SetActive(ActiveChar == 1);
        Char2.gameObject.SetActive(ActiveChar == 2);
        Char3.gameObject.SetActive(ActiveChar == 3);
    }

    void UpdateName()
    {
        // Looks up the translation key "char" followed by the number, for example "char2".
        labelName.text = I2.Loc.LocalizationManager.GetTranslation("char" + ActiveChar);
    }

    public void Next()
    {
        ActiveChar++;
        if (ActiveChar > 3) ActiveChar = 1;
        UpdateName();
    }

    public void Prior()
    {
        ActiveChar--;
        if (ActiveChar < 1) ActiveChar = 3;
        UpdateName();
    }
}
