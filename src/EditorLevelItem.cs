/*
 * One level-item button in the editor palette. Each physics step it finds the board's item entry
 * by its sprite name and counts the placed level items that use the same sprite. It shows that
 * count and the item's Qtde, hiding each label at zero. Click arms the editor to place this
 * sprite.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EditorLevelItem : MonoBehaviour
{
    public Image Image;
    public TextMeshProUGUI labelLevel;
    public TextMeshProUGUI labelToAppear;
    public BoardLevelItem item;
    public int Qtde;

    private void Start()
    {
    }

    private void FixedUpdate()
    {
        item = Board.board.LevelItems.GetItem(Image.sprite.name);
        
        Qtde = 0;
        for (int i = 0; i < Board.board.LevelItemsList.Count; i++)
        {
            if (Board.board.LevelItemsList[i].ItemSprite.sprite == Image.sprite)
                Qtde++;
        }
        
        labelLevel.text = Qtde.ToString();
        labelLevel.gameObject.SetActive(Qtde > 0);
        
        labelToAppear.text = item.Qtde.ToString();
        labelToAppear.gameObject.SetActive(item.Qtde > 0);
    }

    public void Click()
    {
        BoardEditor.instance.ActiveOperation = EditorOperation.LevelItem;
        BoardEditor.instance.ActiveLevelItem = Image.sprite;
    }

    public void Plus()
    {
        item.Qtde++;
    }

    public void Minus()
    {
        item.Qtde--;
        // The count never goes below zero.
        if (item.Qtde < 0)
            item.Qtde = 0;
    }
}
