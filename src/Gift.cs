/*
 * Swings the object back and forth while it is enabled. Each frame it also stretches the Teia line
 * from an offset of the parent's position to an offset of its own position.
 */
using DG.Tweening;
using UnityEngine;

public class Gift : MonoBehaviour
{
	private void Awake()
	{
		// Captured once, so that OnDisable can put the object back where it started.
		this.OriginalPosition = base.transform.localPosition;
	}

	private void OnEnable()
	{
		base.transform.localEulerAngles = new Vector3(0f, 0f, -15f);
		// Swings from -15 to 15 degrees and back every 4 s, until OnDisable stops it.
		base.transform.DORotate(new Vector3(0f, 0f, 15f), 4f, RotateMode.Fast).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
	}

	private void OnDisable()
	{
		// Stops the endless rotation so it does not keep running while disabled; OnEnable sets the
		// angle to -15 again anyway.
		base.transform.DOKill(true);
		base.transform.localPosition = this.OriginalPosition;
	}

	private void Update()
	{
		this.Teia.SetPosition(0, GameUtils.Translate(base.transform.parent.position, -5, 35, 0));
		this.Teia.SetPosition(1, GameUtils.Translate(base.transform.position, 0, -40, 0));
	}

	public LineRenderer Teia;

	public GameObject TeiaPonto;

	public Vector3 OriginalPosition;
}
