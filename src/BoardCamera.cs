/*
 * Drives an orthographic board camera from touch gestures: when UseEasyTouch is on, OnEnable and
 * OnDisable attach and detach the pinch and two-finger swipe handlers. Swipes pan inside fixed
 * bounds, and pinches change orthographicSize with a 0.2 overshoot past ZoomMin/ZoomMax. Update
 * pulls the size back into range once no finger touches the screen. At close zoom, Update also
 * tweens the camera back to its local origin. The static instance holds the last camera awoken.
 */
using DG.Tweening;
using HedgehogTeam.EasyTouch;
using UnityEngine;

public class BoardCamera : MonoBehaviour
{
	public void Awake()
	{
		instance = this;
		this.selectedCamera = base.gameObject.GetComponent<Camera>();
	}

	private void OnEnable()
	{
		// The handlers are only registered here, so with UseEasyTouch off no gesture moves or
		// zooms this camera.
		if (this.UseEasyTouch)
		{
			EasyTouch.On_PinchIn += this.ZoomIn;
			EasyTouch.On_PinchOut += this.ZoomOut;
			EasyTouch.On_Swipe2Fingers += this.Swipe;
			this.AnimationPosition = false;
		}
	}

	public void OnDisable()
	{
		if (this.UseEasyTouch)
		{
			EasyTouch.On_PinchIn -= this.ZoomIn;
			EasyTouch.On_PinchOut -= this.ZoomOut;
			EasyTouch.On_Swipe2Fingers -= this.Swipe;
		}
	}

	private void Swipe(Gesture gesture)
	{
		this.selectedCamera.transform.position = new Vector3(this.selectedCamera.transform.position.x - gesture.swipeVector.normalized.x * 10f, this.selectedCamera.transform.position.y - gesture.swipeVector.normalized.y * 10f, -10f);
		if (this.selectedCamera.transform.position.y < this.UpBound)
		{
			this.selectedCamera.transform.position = new Vector3(this.selectedCamera.transform.position.x, this.UpBound, -10f);
		}
		if (this.selectedCamera.transform.position.y > this.DownBound)
		{
			this.selectedCamera.transform.position = new Vector3(this.selectedCamera.transform.position.x, this.DownBound, -10f);
		}
		if (this.selectedCamera.transform.position.x < this.LeftBound)
		{
			this.selectedCamera.transform.position = new Vector3(this.LeftBound, this.selectedCamera.transform.position.y, -10f);
		}
		if (this.selectedCamera.transform.position.x > this.RightBound)
		{
			this.selectedCamera.transform.position = new Vector3(this.RightBound, this.selectedCamera.transform.position.y, -10f);
		}
	}

	private void ZoomOut(Gesture gesture)
	{
		this.selectedCamera.orthographicSize += gesture.deltaPinch / 500f;
		if (this.selectedCamera.orthographicSize > this.ZoomMax + 0.2f)
		{
			this.selectedCamera.orthographicSize = this.ZoomMax + 0.2f;
		}
	}

	private void ZoomIn(Gesture gesture)
	{
		this.selectedCamera.orthographicSize -= gesture.deltaPinch / 500f;
		if (this.selectedCamera.orthographicSize < this.ZoomMin - 0.2f)
		{
			this.selectedCamera.orthographicSize = this.ZoomMin - 0.2f;
		}
	}

	public void AcabaZoom()
	{
		DOTween.To(() => this.selectedCamera.orthographicSize, delegate(float x)
		{
			this.selectedCamera.orthographicSize = x;
		}, 384f, 0.3f);
	}

	private void Update()
	{
		if (this.selectedCamera.orthographicSize <= 1.1f && !this.AnimationPosition && this.selectedCamera.transform.localPosition != Vector3.zero)
		{
			this.AnimationPosition = true;
			this.selectedCamera.transform.DOLocalMove(Vector3.zero, 2f, false).SetEase(Ease.InOutBack).OnComplete(delegate
			{
				this.AnimationPosition = false;
			});
		}
		if (Input.touchCount == 0)
		{
			if (this.selectedCamera.orthographicSize > this.ZoomMax)
			{
				this.selectedCamera.orthographicSize = Mathf.Clamp(this.selectedCamera.orthographicSize - Time.deltaTime, this.ZoomMin, this.ZoomMax);
			}
			if (this.selectedCamera.orthographicSize < this.ZoomMin)
			{
				this.selectedCamera.orthographicSize = Mathf.Clamp(this.selectedCamera.orthographicSize + Time.deltaTime, this.ZoomMin, this.ZoomMax);
			}
		}
	}

	public Camera selectedCamera;

	public static BoardCamera instance;

	public int DownBound = 130;

	public int LeftBound = -60;

	public int RightBound = 120;

	public int UpBound = -194;

	public float ZoomMax = 2f;

	public float ZoomMin = 1f;

	public bool UseEasyTouch = true;

	public bool AnimationPosition;
}
