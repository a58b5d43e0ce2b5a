using UnityEngine;
using DG.Tweening;

public class Char04_Animate : MonoBehaviour
{
    // Use this for initialization
    void Awake () {
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    void OnEnable()
    {
        // Bobs 20 units up and back forever while enabled; OnDisable kills the tween so
        // re-enabling does not stack a second loop.
        this.GetComponent<RectTransform>().DOAnchorPosY(20, 2).SetRelative().SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    void OnDisable()
    {
        this.GetComponent<RectTransform>().DOKill();
    }
}
