/*
 * Plays a drop-and-rise loop while enabled and each frame keeps the Teia line running from an
 * offset of the parent to an offset of TeiaPonto. OnEnable starts AnimateHat as a coroutine.
 * OnDisable stops it, kills the tweens and restores the position captured in Awake, so every
 * enable starts from the same place.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Hat : MonoBehaviour
{
	private void Awake()
	{
		this.OriginalPosition = base.transform.localPosition;
	}

	private void OnDisable()
	{
		if (this.animationRoutine != null)
		{
			base.StopCoroutine(this.animationRoutine);
			this.animationRoutine = null;
		}
		base.transform.DOKill(true);
		// Restoring the captured position keeps the relative Y moves from adding up across enable
		// cycles.
		base.transform.localPosition = this.OriginalPosition;
	}

	private void OnEnable()
	{
		this.animationRoutine = base.StartCoroutine(this.AnimateHat());
	}

	public void Update()
	{
		this.Teia.SetPosition(0, GameUtils.Translate(base.transform.parent.position, 5, 30, 0));
		this.Teia.SetPosition(1, GameUtils.Translate(this.TeiaPonto.transform.position, 0, -10, 0));
	}

	private IEnumerator AnimateHat()
	{
		// Started once per run: a 1.5 s tilt to -5 degrees that yoyos forever after a 0.5 s delay.
		base.transform.DOLocalRotate(new Vector3(0f, 0f, -5f), 1.5f, RotateMode.Fast).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).SetDelay(0.5f);
		for (;;)
		{
			// Each cycle drops 30 units, waits 2.1 s, then waits a random 3 to 9 s. It then rises
			// 30 units and waits 2 to 4 s, so the net move per cycle is zero.
			base.transform.DOLocalMoveY(-30f, 2f, false).SetRelative(true).SetEase(Ease.OutBounce);
			yield return new WaitForSeconds(0.5f);
			yield return new WaitForSeconds(1.6f);
			yield return new WaitForSeconds(UnityEngine.Random.Range(3, 10));
			base.transform.DOLocalMoveY(30f, 2f, false).SetRelative(true).SetEase(Ease.InOutSine);
			yield return new WaitForSeconds(UnityEngine.Random.Range(2, 5));
		}
	}

	public LineRenderer Teia;

	public GameObject TeiaPonto;

	public Vector3 OriginalPosition;

	private Coroutine animationRoutine;
}
