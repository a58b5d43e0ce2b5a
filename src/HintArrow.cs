using UnityEngine;
using DG.Tweening;

/// <summary>
/// The game hint arrow
/// </summary>
public class HintArrow : MonoBehaviour
{
    /// <summary>
    /// Reference to the arrow sprite component 
    /// </summary>
    public SpriteRenderer Arrow;
    /// <summary>
    /// Reference to the glow sprite component
    /// </summary>
    public SpriteRenderer Glow;
    /// <summary>
    /// What direction the arrow is pointing in
    /// </summary>
    public HintArrowDirection Direction;
    /// <summary>
    /// Tick count
    /// </summary>
    public float TickCount = 0;

    /// <summary>
    /// Shared hint arrow instance
    /// </summary>
    public static HintArrow instance;
    private void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// Fades in for the first 5 seconds and then out; at one unit of alpha per second each fade
    /// lasts about a second.
    /// </summary>
    private void Update()
    {

        // Fade arrow/glow and hide at a certain time
        Arrow.color = TickCount < 5 ? new Color(1, 1, 1, Mathf.Clamp(Arrow.color.a + Time.deltaTime, 0, 1)) : new Color(1, 1, 1, Mathf.Clamp(Arrow.color.a - Time.deltaTime, 0, 1));
        // Glow is a fixed orange whose alpha follows the arrow, up to 70 of 255.
        Glow.color = new Color32(255, 195, 0, (byte) Mathf.RoundToInt(70f * Arrow.color.a));
        // Once the fade-out ends, the object hides itself and stops its bob.
        if (TickCount > 5 && Arrow.color.a == 0)
        {
            gameObject.SetActive(false);
            DOTween.Kill(transform, false);
        }
        TickCount += Time.deltaTime;
    }

    /// <summary>
    /// Show the hint arrow
    /// </summary>
    /// <param name="_dir">The direction the arrow is pointing</param>
    /// <param name="_position">The arrow position</param>
    public void Show(HintArrowDirection _dir, Vector3 _position)
    {
        Direction = _dir;
        gameObject.transform.position = _position;
        gameObject.SetActive(true);
        // Alpha starts at zero and TickCount resets, so each Show begins a fresh fade-in and
        // five-second timer.
        Arrow.color = new Color(1, 1, 1, 0);
        TickCount = 0;
        // Stops any bob left from the last Show, which would otherwise add to the new one.
        DOTween.Kill(transform, false);
        switch (_dir)
        {
            case HintArrowDirection.Left:
                gameObject.transform.localEulerAngles = new Vector3(0, 0, 180);
                // Ten one-second yoyo steps, i.e. five swings of 50 units, with the tip facing the
                // move direction.
                transform.DOLocalMoveX(-50f, 1f).SetRelative().SetLoops(10, LoopType.Yoyo).SetEase(Ease.InOutSine);
                break;

            case HintArrowDirection.Right:
                gameObject.transform.localEulerAngles = new Vector3(0, 0, 0);
                transform.DOLocalMoveX(50f, 1f).SetRelative().SetLoops(10, LoopType.Yoyo).SetEase(Ease.InOutSine);
                break;

            case HintArrowDirection.Up:
                gameObject.transform.localEulerAngles = new Vector3(0, 0, 90);
                transform.DOLocalMoveY(50f, 1f).SetRelative().SetLoops(10, LoopType.Yoyo).SetEase(Ease.InOutSine);
                break;

            case HintArrowDirection.Down:
                transform.DOLocalMoveY(-50f, 1f).SetRelative().SetLoops(10, LoopType.Yoyo).SetEase(Ease.InOutSine);
                gameObject.transform.localEulerAngles = new Vector3(0, 0, 270);
                break;
        }
    }

    /// <summary>
    /// Hide the hint arrow
    /// </summary>
    public void Hide()
    {
        DOTween.Kill(transform, false);
        gameObject.SetActive(false);
    }


}
