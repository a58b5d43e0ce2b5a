using DG.Tweening;
using UnityEngine;

// Token: 0x0200025F RID: 607
public class Gift : MonoBehaviour
{
	// Token: 0x06001A1F RID: 6687 RVA: 0x00016BBC File Offset: 0x00014DBC
	private void Awake()
	{
		// Kept so OnDisable can undo any movement from the tweens.
		this.OriginalPosition = base.transform.localPosition;
	}

	// Token: 0x06001A20 RID: 6688 RVA: 0x000C8418 File Offset: 0x000C6618
	private void OnEnable()
	{
		base.transform.localEulerAngles = new Vector3(0f, 0f, -15f);
		// Swings from -15 to 15 degrees and back every 4 s, until OnDisable stops it.
		base.transform.DORotate(new Vector3(0f, 0f, 15f), 4f, RotateMode.Fast).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
	}

	// Token: 0x06001A21 RID: 6689 RVA: 0x00016BCF File Offset: 0x00014DCF
	private void OnDisable()
	{
		// Tweens are completed before killing them, then the position is reset so the next enable
		// starts clean.
		base.transform.DOKill(true);
		base.transform.localPosition = this.OriginalPosition;
	}

	// Token: 0x06001A22 RID: 6690 RVA: 0x000C8488 File Offset: 0x000C6688
	private void Update()
	{
		// The line runs from a fixed offset off the parent to just above the gift, following it
		// every frame.
		this.Teia.SetPosition(0, GameUtils.Translate(base.transform.parent.position, -5, 35, 0));
		this.Teia.SetPosition(1, GameUtils.Translate(base.transform.position, 0, -40, 0));
	}

	// Token: 0x04001E88 RID: 7816
	public LineRenderer Teia;

	// Token: 0x04001E89 RID: 7817
	public GameObject TeiaPonto;

	// Token: 0x04001E8A RID: 7818
	public Vector3 OriginalPosition;
}
