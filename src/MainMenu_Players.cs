/*
 * Shows the saved players in five toggle slots named Player1 to Player5 and lets the user pick,
 * create or delete a player. Each time the object is enabled, the slots are refilled from Main's
 * save data. Toggle events record the selected index, and Ok writes it back as the active player.
 * Deleting asks first through dialogDeletePlayer and then refreshes the list and saves.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MainMenu_Players : MonoBehaviour
{
    public Button btDelete;
    public Button btNew;
    public TextMeshProUGUI deleteplayertext;
    public Dialog dialogDeletePlayer;
    public List<Toggle> PlayersList = new List<Toggle>();
    /// <summary>
    /// Index into the save data's player list; -1 until a player is selected.
    /// </summary>
    public int SelectedIndex = -1;
    public static MainMenu_Players instance;

    public GameObject Background;
    public ToggleGroup ToggleGroup;

    void Start()
    {
        instance = this;
    }

    void OnEnable()
    {
        UpdatePlayerList();
    }

    public void UpdatePlayerList()
    {
        if (Main.main.SaveData.playerList.Count > 0)
            SelectedIndex = Main.main.SaveData.ActivePlayerIndex;
        // Switch-off is allowed while resetting so that every toggle can be cleared; it is turned
        // off again at the end so that exactly one toggle stays on.
        ToggleGroup.allowSwitchOff = true;
        foreach (var _i in PlayersList)
            _i.isOn = false;

        // x is the next slot number to fill (1 to 5), and c is the index in playerList.
        var x = 1;
        var c = 0;
        foreach (var _p in Main.main.SaveData.playerList)
        {
            var go = Background.gameObject.transform.Find("Player" + x);
            if (go)
            {
                go.transform.Find("ButtonLabel").GetComponent<TextMeshProUGUI>().text = " " + _p.SaveData.Name + " ";
                if (Main.main.Player != null)
                {
                    // Players are matched to the current player by name; the matching slot is
                    // turned on and its list index is selected.
                    if (_p.SaveData.Name == Main.main.Player.SaveData.Name)
                    {
                        go.GetComponent<Toggle>().isOn = true;
                        SelectedIndex = c;
                    }
                    else
                        go.GetComponent<Toggle>().isOn = false;
                }

                go.gameObject.GetComponent<Toggle>().interactable = true;
                go.gameObject.GetComponentInChildren<TextMeshProUGUI>().enabled = true;
                x++;
            }
            c++;
        }
        // Slots after the last filled one are hidden and locked; with two players, slots 3 to 5
        // are cleared.
        for (int i = x; i <= 5; i++)
        {
            Background.gameObject.transform.Find("Player" + i).transform.gameObject.GetComponentInChildren<TextMeshProUGUI>().enabled = false;
            Background.gameObject.transform.Find("Player" + i).transform.gameObject.GetComponent<Toggle>().interactable = false;
            Background.gameObject.transform.Find("Player" + i).transform.gameObject.GetComponent<Toggle>().isOn = false;
        }
        UpdateButtonStates();
        ToggleGroup.allowSwitchOff = false;
    }

    void UpdateButtonStates()
    {
        // New is allowed only below five players, and Delete only while more than one remains.
        btNew.interactable = Main.main.SaveData.playerList.Count < 5;
        btDelete.interactable = Main.main.SaveData.playerList.Count > 1;
    }

    public void New()
    {
        Dialogs.ShowDialog(MainMenu.instance.formCreatePlayer);
    }

    public void Ok()
    {
        Main.main.SaveData.ActivePlayerIndex = SelectedIndex;
        Dialogs.CloseDialog(gameObject.GetComponent<Dialog>());
    }

    public void Delete()
    {
        deleteplayertext.text = string.Format(I2.Loc.LocalizationManager.GetTranslation("areyousuredeleteplayer"), Main.main.SaveData.playerList[SelectedIndex].SaveData.Name);
        Dialogs.ShowDialog(dialogDeletePlayer);
    }

    /// <summary>
    /// Yes on dialogDeletePlayer: removes the chosen player; the active player stays active, or the
    /// first one becomes active when the active one was removed.
    /// </summary>
    public void DeletePlayerOk()
    {
        var active = Main.main.Player;
        Main.main.SaveData.playerList.RemoveAt(SelectedIndex);
        // IndexOf returns -1 when the active player was the one removed, and Max turns that into
        // 0. With A, B, C and B active, deleting A gives B, C and index 0 (B); deleting B gives A,
        // C and index 0 (A).
        Main.main.SaveData.ActivePlayerIndex = Mathf.Max(0, Main.main.SaveData.playerList.IndexOf(active));
        Dialogs.CloseDialog(dialogDeletePlayer);
        UpdatePlayerList();
        Main.main.Save();
    }
    void FixedUpdate()
    {
    }

    public void SetSelectedIndex(int index)
    {
        // Only the toggle being turned on sets the index, so the off event from the previously
        // chosen toggle does not overwrite it.
        if (PlayersList[index].isOn)
            SelectedIndex = index;
    }
}
