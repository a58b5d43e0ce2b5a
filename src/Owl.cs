using System;
using System.Collections;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

// Token: 0x02000254 RID: 596
public class Owl : MonoBehaviour
{
	// Token: 0x060019C2 RID: 6594 RVA: 0x000BFAAC File Offset: 0x000BDCAC
	private void Start()
	{
	}

	// Token: 0x060019C3 RID: 6595 RVA: 0x000BFAAC File Offset: 0x000BDCAC
	private void Update()
	{
	}

	// Token: 0x060019C4 RID: 6596 RVA: 0x000166A1 File Offset: 0x000148A1
	public void OnEnable()
	{
		this.animationRoutine = base.StartCoroutine(this.AnimateOwl());
		// The starting tilt of -3 matches the +3 yoyo target, making a sway of -3 to 3 degrees.
		base.transform.localEulerAngles = new Vector3(0f, 0f, -3f);
	}

	// Token: 0x060019C5 RID: 6597 RVA: 0x000166CE File Offset: 0x000148CE
	private IEnumerator AnimateOwl()
	{
		for (;;)
		{
			this.Tweener = base.transform.DOLocalRotate(new Vector3(0f, 0f, 3f), 2f, RotateMode.Fast).SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo);
			// Each sway takes 4 s (2 s out, 2 s back); the wait is 4 to 6 s, since the integer
			// range leaves out 3.
			yield return new WaitForSeconds(4f + (float)UnityEngine.Random.Range(0, 3));
			// Range(0,100) < 30 gives a 30% chance of a hoot per sway.
			if (UnityEngine.Random.Range(0, 100) < 30)
			{
				MasterAudio.PlaySound("owl", 1f, null, 0f);
			}
		}
	}

	// Token: 0x060019C6 RID: 6598 RVA: 0x000C0BC4 File Offset: 0x000BEDC4
	public void OnMouseDown()
	{
		// The Animating flag stops repeated clicks from stacking scale tweens and sounds.
		if (!this.Animating)
		{
			this.Animating = true;
			MasterAudio.PlaySound("owl", 1f, null, 0f);
			base.transform.DOScale(new Vector3(1.1f, 1f, 1f), 0.2f).SetEase(Ease.OutBounce).SetLoops(2, LoopType.Yoyo).OnComplete(delegate()
			{
				this.Animating = false;
			});
		}
	}

	// Token: 0x060019C7 RID: 6599 RVA: 0x000166DD File Offset: 0x000148DD
	public void OnDisable()
	{
		if (this.animationRoutine != null)
		{
			base.StopCoroutine(this.animationRoutine);
			this.animationRoutine = null;
		}
		// Only the current sway tween is killed, with no completion, so the tilt stays where it
		// stopped.
		this.Tweener.Kill(false);
	}

	// Token: 0x04001E23 RID: 7715
	public Tweener Tweener;

	// Token: 0x04001E24 RID: 7716
	public bool Animating;

	private Coroutine animationRoutine;
}
