/*
 * Fills the editor's load dialog with one button for each .txt file in the save folder. The
 * buttons are rebuilt every time the dialog opens. Files whose names contain "e" go to the expert
 * list. The button for the level and mode now open is drawn yellow, and every other button is
 * blue.
 */
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EditorLoadLevel : MonoBehaviour
{
    public RectTransform Buttons;
    public RectTransform ButtonsExpert;

    public Sprite base_blue;
    public Sprite base_yellow;
    public Sprite base_black;

    private void OnEnable()
    {
        // GetComponentsInChildren includes the container itself, so it is skipped by name and only
        // the old level buttons are destroyed.
        foreach (Button child in Buttons.GetComponentsInChildren<Button>())
            if (child.name != "Buttons")
                Destroy(child.gameObject);

        foreach (Button child in ButtonsExpert.GetComponentsInChildren<Button>())
            if (child.name != "ButtonsExpert")
                Destroy(child.gameObject);

        string path = Path.Combine(Main.main.SaveFolder, "levels/");

        // Creates the folder on first use so GetFiles has something to read.
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        Debug.Log(path);
        DirectoryInfo dir = new DirectoryInfo(path);
        foreach (var file in dir.GetFiles("*.txt"))
        {
            string arqName = Path.GetFileNameWithoutExtension(file.Name);
            // The expert marker is removed so the label and the button name show the bare number,
            // such as "007".
            bool   Expert  = arqName.Contains("e");
            arqName = arqName.Replace("e", "");

            GameObject btn = Instantiate(Resources.Load<GameObject>("Prefabs/btLoadLevel"));
            btn.transform.SetParent(Expert ? ButtonsExpert.transform : Buttons.transform);
            btn.GetComponent<RectTransform>().localScale = Vector3.one;
            btn.GetComponent<Image>().sprite             = base_blue;
            
            // Comparing through int.Parse makes "007" match level 7.
            if (Board.board.Info.Level.ToString() == int.Parse(arqName).ToString() && Board.board.Info.Expert == Expert)
                btn.GetComponent<Image>().sprite = base_yellow;
            
            btn.GetComponent<ButtonSaveLoad>().Expert = Expert;
            btn.name                                  = arqName;

            btn.GetComponentInChildren<TextMeshProUGUI>().text = arqName;
            btn.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        }
    }
}
