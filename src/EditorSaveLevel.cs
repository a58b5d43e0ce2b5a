/*
 * Fills the editor's save dialog with slots 1 to 150. Each slot gets two buttons, one in the
 * normal list and one in the expert list, rebuilt every time the dialog opens. The colour shows
 * each slot's state: yellow for the level and mode being edited, blue when a file already exists
 * there, black when the slot is empty. File names follow the three-digit, "e"-suffixed pattern
 * that Save writes.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EditorSaveLevel : MonoBehaviour
{
    public RectTransform Buttons;
    
    public RectTransform ButtonsExpert;

    public Sprite base_blue;
    public Sprite base_yellow;
    public Sprite base_black;

    private void OnEnable()
    {
        // GetComponentsInChildren also returns the container, so it is spared by name.
        foreach (Button child in Buttons.GetComponentsInChildren<Button>())
            if (child.name != "Buttons")
                Destroy(child.gameObject);

        foreach (Button child in ButtonsExpert.GetComponentsInChildren<Button>())
            if (child.name != "ButtonsExpert")
                Destroy(child.gameObject);

        string path = Path.Combine(Main.main.SaveFolder, "levels/");

        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        for (int i = 1; i <= 150; i++)
        {
            GameObject btn = Instantiate(Resources.Load<GameObject>("Prefabs/btSaveLevel"), Buttons.transform);
            
            btn.GetComponent<RectTransform>().localScale = Vector3.one;

            if (Board.board.Info.Level == i && !Board.board.Info.Expert)
            {
                btn.GetComponent<Image>().sprite = base_yellow;
            }
            else
            {
                // Checks the same name Save would write. Slot 42 looks for "042.txt", and its
                // expert twin for "042e.txt".
                if (File.Exists(path + (i < 10 ? "00" : i < 100 ? "0" : "") + i + ".txt"))
                {
                    btn.GetComponent<Image>().sprite = base_blue;
                }
                else
                {
                    btn.GetComponent<Image>().sprite = base_black;
                }
            }

            btn.name = i.ToString();

            btn.GetComponentInChildren<TextMeshProUGUI>().text   = i.ToString();
            btn.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            
            btn = Instantiate(Resources.Load<GameObject>("Prefabs/btSaveLevel"), ButtonsExpert.transform);
            
            btn.GetComponent<RectTransform>().localScale = Vector3.one;

            if (Board.board.Info.Level == i && Board.board.Info.Expert)
            {
                btn.GetComponent<Image>().sprite = base_yellow;
            }
            else
            {
                if (File.Exists(path + (i < 10 ? "00" : i < 100 ? "0" : "") + i + "e" + ".txt"))
                {
                    btn.GetComponent<Image>().sprite = base_blue;
                }
                else
                {
                    btn.GetComponent<Image>().sprite = base_black;
                }
            }

            // Only the expert button is flagged here. The normal button keeps whatever Expert
            // value the prefab carries.
            btn.GetComponent<ButtonSaveLoad>().Expert = true;
            btn.name = i.ToString();

            btn.GetComponentInChildren<TextMeshProUGUI>().text   = i.ToString();
            btn.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        }
    }
}
