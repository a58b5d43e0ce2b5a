/*
 * Rocks the owl in a repeating coroutine, sometimes hoots, and answers a click with a quick
 * stretch and the same sound. OnEnable starts the coroutine; OnDisable stops it and kills the last
 * rotation tween, which is kept in Tweener. Animating keeps clicks from stacking while the click
 * tween runs.
 */
using System;
using System.Collections;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public class Owl : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void OnEnable()
	{
		this.animationRoutine = base.StartCoroutine(this.AnimateOwl());
		base.transform.localEulerAngles = new Vector3(0f, 0f, -3f);
	}

	private IEnumerator AnimateOwl()
	{
		for (;;)
		{
			// Each pass rotates from -3 to 3 and back over 4 s, then waits 4 to 6 s, so one pass's
			// tween ends before the next pass starts.
			this.Tweener = base.transform.DOLocalRotate(new Vector3(0f, 0f, 3f), 2f, RotateMode.Fast).SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo);
			yield return new WaitForSeconds(4f + UnityEngine.Random.Range(0, 3));
			// Range(0, 100) gives 0 to 99, so there is about a 30% chance of a hoot per pass.
			if (UnityEngine.Random.Range(0, 100) < 30)
			{
				MasterAudio.PlaySound("owl", 1f, null, 0f);
			}
		}
	}

	public void OnMouseDown()
	{
		if (!this.Animating)
		{
			this.Animating = true;
			MasterAudio.PlaySound("owl", 1f, null, 0f);
			// Stretches x to 1.1 and back over 0.4 s; Animating clears only when this tween
			// completes.
			base.transform.DOScale(new Vector3(1.1f, 1f, 1f), 0.2f).SetEase(Ease.OutBounce).SetLoops(2, LoopType.Yoyo).OnComplete(delegate()
			{
				this.Animating = false;
			});
		}
	}

	public void OnDisable()
	{
		if (this.animationRoutine != null)
		{
			base.StopCoroutine(this.animationRoutine);
			this.animationRoutine = null;
		}
		this.Tweener.Kill(false);
	}

	public Tweener Tweener;

	public bool Animating;

	private Coroutine animationRoutine;
}
