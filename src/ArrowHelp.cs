using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ArrowHelp : MonoBehaviour
{
    [Header("Editor")]
    public Vector2 Offset;
    public Vector3 Pos;
    public Image Image;
    public SpriteRenderer SpriteRenderer;

    [Header("Runtime")]
    public Tweener Arrow;
    public Vector2 Anchor;
    public bool UpdatePosition = true;

    void Awake()
    {
        Image = GetComponent<Image>();
        SpriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void OnDisable()
    {
        // A bob stopped mid-swing puts the arrow back on its resting anchor, so the next one starts there.
        if (Arrow != null)
            GetComponent<RectTransform>().anchoredPosition = Anchor;
        Arrow.Kill(false);
        Arrow = null;
        // A fade still running would start a second bob when it ends; OnEnable fades in again.
        if (Image)
            Image.DOKill();
        if (SpriteRenderer)
            SpriteRenderer.DOKill();
    }

    void Update()
    {
    }

    /// <summary>
    /// Places the arrow, stops any running bob and restarts the fade-in through OnEnable.
    /// </summary>
    public void Show(Vector3 pos, Vector2 offSet, Vector3 rotation)
    {
        UpdatePosition = true;
        // Turned off first so that Show turning it on again fires OnEnable even when it was already showing.
        gameObject.SetActive(false);
        Arrow.Kill(false);
        Offset = offSet;
        Pos = pos;
        transform.localEulerAngles = rotation;
        transform.localScale = Vector3.one * 0.7f;
        transform.position = Pos;
        Show();
    }

    public void Show()
    {
        // Cleared so a later re-enable keeps the current position instead of snapping back to Pos.
        UpdatePosition = false;
        gameObject.SetActive(true);
        if (Image)
        {
            Image.color = new Color(1, 1, 1, 0);
        }

        if (SpriteRenderer)
        {
            SpriteRenderer.color = new Color(1, 1, 1, 0);
        }
    }

    public void OnEnable()
    {
        if (UpdatePosition)
            transform.position = Pos;
        if (Image)
            Image.DOFade(1, 0.5f).OnComplete(() => MoveOffSet());
        if (SpriteRenderer)
            SpriteRenderer.DOFade(1, 0.5f).OnComplete(() => MoveOffSet());
    }

    public void MoveOffSet()
    {
        // Relative yoyo loop, so the arrow swings between its resting anchor and that anchor plus
        // Offset for ever until killed.
        Anchor = GetComponent<RectTransform>().anchoredPosition;
        Arrow = GetComponent<RectTransform>().DOAnchorPos(Offset, 1f).SetRelative().SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
    }
}
