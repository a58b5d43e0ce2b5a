/*
 * One level button on the map. In play mode, Start fetches the button's LevelInfo from the save,
 * which creates the entry if it is missing, and sets up the stars and sprite. If this is the
 * selected level, Start also registers the button as active and pulses it; Map scrolls to the
 * active button. A click selects the button, and a click on the already selected button plays the
 * level. Hovering opens Map's info panel. In edit mode, Update names the object after its level.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;

[ExecuteInEditMode]

public class MapLevel : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("Config")]
    public Sprite SpriteDisabled;
    public Sprite SpriteSelected;
    public Sprite SpriteFinished;
    public GameObject Star1;
    public GameObject Star2;
    public GameObject Star3;
    public Image LevelSprite;

    [Header("Info")]
    public int Level;

    [Header("Runtime")]
    public LevelInfo LevelInfo;
    public Tweener Shake;

    /// <summary>
    /// Forwards to Map.instance's field, so it needs a live Map.
    /// </summary>
    public static MapLevel ActiveMapLevelButton
    {
        get { return Map.instance.ActiveMapLevelButton; }
        set { Map.instance.ActiveMapLevelButton = value; }
    }

    void Start()
    {
        if (!Application.isPlaying)
            return;

        LevelInfo = Main.main.Player.SaveData.LevelInfo(Level);

        // Stars show only when the level is completed and a later level has been unlocked. Star1
        // is then always on; Star2 needs 2 or more stars and Star3 needs 3.
        if (LevelInfo.Completed && Main.main.Player.SaveData.UnlockedLevel > Level)
        {
            Star1.gameObject.SetActive(true);
            Star2.gameObject.SetActive(LevelInfo.Stars >= 2);
            Star3.gameObject.SetActive(LevelInfo.Stars >= 3);
        }
        else
        {
            Star1.gameObject.SetActive(false);
            Star2.gameObject.SetActive(false);
            Star3.gameObject.SetActive(false);
        }

        if (LevelInfo.Completed)
            LevelSprite.sprite = SpriteFinished;

        // Assigned after the finished sprite, so the unlocked level always shows as selected.
        if (Main.main.Player.SaveData.UnlockedLevel == Level)
            LevelSprite.sprite = SpriteSelected;

        if (Main.main.Player.SaveData.Level == Level)
        {
            ActiveMapLevelButton = this;
            transform.DOScale(Vector3.one * 1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        }
    }

    void Update()
    {
        if (Application.isEditor && !Application.isPlaying)
        {
            name = "MapLevel" + Level;
        }
    }

    public void Click()
    {
        // In the demo, level 41 and above opens the demo-ended dialog instead.
        if (Main.main.Config.Demo && Level >= 41)
        {
            MasterAudio.PlaySound("sfx-levellocked");
            Dialogs.ShowDialog(Map.instance.formDemoEnded, 0, ShowDialogEffect.Fade);
            return;
        }

        if (Main.main.Player.SaveData.UnlockedLevel < Level)
        {
            MasterAudio.PlaySound("sfx-levellocked");
            transform.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.1f).SetLoops(2, LoopType.Yoyo);
            return;
        }

        // Stops the previous button's endless pulse before this button starts its own once the
        // press bounce completes.
        if (ActiveMapLevelButton != null)
            ActiveMapLevelButton.transform.DOKill();

        ActiveMapLevelButton = this;
        transform.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.1f).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
        {
            transform.DOScale(Vector3.one * 1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        });

        MasterAudio.PlaySound("sfx-levelselect");

        //Poe os icones dos botoes para bater e volta
        Map.instance.labelLevel.transform.localScale = Vector3.one;
        Map.instance.labelLevel.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce);

        // Checked before Level is assigned: the first click only selects, and a second click on
        // the same button plays.
        if (Main.main.Player.SaveData.Level == Level)
            Map.instance.Play();

        Main.main.Player.SaveData.Level = Level;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Map.instance.ShowLevelInfo(LevelInfo, GetComponent<RectTransform>().anchoredPosition);

        // The active button keeps its pulse; only the other buttons shake while hovered.
        if (ActiveMapLevelButton != this)
        {
            Shake = transform.DOShakePosition(0.5f, 2, 30).SetLoops(-1, LoopType.Yoyo);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Map.instance.HideLevelInfo();
        Shake.Kill(true);
    }
}
