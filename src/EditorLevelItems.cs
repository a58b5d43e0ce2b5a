/*
 * Builds the editor's level-item palette and slides it in and out. Start makes one toggle button
 * per sprite, all in one toggle group, in two columns. Show and Hide move the panel 500 units
 * sideways relative to where it is, and Visible tracks the state.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EditorLevelItems : MonoBehaviour
{
    public List<Sprite> Sprites = new List<Sprite>();
    public GameObject Prefab;
    public RectTransform Content;
    public ToggleGroup ToggleGroup;
    public bool Visible = true;
    static public EditorLevelItems instance;

    public List<EditorLevelItem> LevelItems = new List<EditorLevelItem>();
    
    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        gameObject.SetActive(true);
        Visible = false;

        int x = -68;
        int y = -28;
        foreach (var sprite in Sprites)
        {
            GameObject btn = Instantiate(Prefab);
            btn.name = "btLevelItem";
            btn.GetComponent<RectTransform>().SetParent(Content);
            btn.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
            btn.GetComponent<EditorLevelItem>().Image.sprite   = sprite;
            btn.GetComponent<Toggle>().group = ToggleGroup;
            LevelItems.Add(btn.GetComponent<EditorLevelItem>());
            // x alternates between -68 and 71, and y drops 45 after each second button. Three
            // sprites land at (-68,-28), (71,-28) and (-68,-73).
            if (x == -68) x = 71;
            else
            {
                y -= 45;
                x =  -68;
            }
        }
    }

    public void Show()
    {
        // The Visible guard stops repeated Show calls from stacking moves and drifting the panel
        // away. Hide is guarded the same way.
        if (!Visible)
        {
            transform.DOLocalMoveX(500, 0.5f).SetRelative().SetEase(Ease.OutBack);
            Visible = true;
        }
    }

    public void Hide()
    {
        if (Visible)
        {
            transform.DOLocalMoveX(-500, 0.5f).SetRelative().SetEase(Ease.InBack);
            Visible = false;
        }
    }

    private void Update()
    {
    }
}
