using UnityEngine;
using DG.Tweening;

public class Char04_Animate : MonoBehaviour
{
    Vector2 restPosition;

    // Use this for initialization
    void Awake () {
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnEnable()
    {
        // Bobs 20 units up and back forever while enabled; OnDisable kills the tween and puts the
        // panel back, so re-enabling neither stacks a second loop nor drifts.
        restPosition = this.GetComponent<RectTransform>().anchoredPosition;
        this.GetComponent<RectTransform>().DOAnchorPosY(20, 2).SetRelative().SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    void OnDisable()
    {
        this.GetComponent<RectTransform>().DOKill();
        this.GetComponent<RectTransform>().anchoredPosition = restPosition;
    }
}
