/*
 * Shows one value of the current player on a text mesh, chosen by Info. The value is re-read from
 * the player's save data on every frame, so the label follows changes without being told. Values
 * of Info that are not handled throw.
 */
using System;
using TMPro;
using UnityEngine;

public class PlayerLabel : MonoBehaviour
{
    public PlayerLabelInfo Info;
    TextMeshPro label;
    public string LevelText;

    void Start()
    {
        label = gameObject.GetComponent<TextMeshPro>();
        // Translated once at start; the formatted level is inserted into this string each frame.
        LevelText = I2.Loc.LocalizationManager.GetTranslation("level");
    }

    void Update()
    {
        switch (Info)
        {
            case PlayerLabelInfo.Level:
                label.text = Main.main.Player.SaveData.Level.ToString();
                break;
            case PlayerLabelInfo.LevelFormatted:
                // TextMeshPro's SetText puts the number into the {0} placeholder of the translated
                // text.
                label.SetText(LevelText, Main.main.Player.SaveData.Level);
                break;
            case PlayerLabelInfo.Score:
                label.text = Main.main.Player.SaveData.Score.ToString();
                break;
            case PlayerLabelInfo.Gold:
                label.text = Main.main.Player.SaveData.Gold.ToString();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
