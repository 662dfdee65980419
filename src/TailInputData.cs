using UnityEngine;

/// <summary>
/// Turns the touch that drags a monkey's tail into world positions and measures the tail: the
/// length drawn now, the length of the drag under way and the length drawn in the level so far.
/// Added to the Tail by Tail.Init.
/// </summary>
public class TailInputData : MonoBehaviour {

	public bool InputActive;
	public bool Moving;
	public bool Stopped = true;
	public Vector3 inputWorldPos;
	/// <summary>
	/// The touch in world space as the camera gives it; zero while this tail is not dragged.
	/// </summary>
	public Vector3 inputRoughWorldPos;

	public float ActualTailLength;
	public float TailLength;
	public float TotalTailLength;

	public int MixColorId = -1;
	public int LastMixColorId = -1;
	public bool allowMovementCounter = true;
	public bool primaryTailIsMixed;

	private int _colorId;
	private float _tailAngle;
	private Vector3 _zeroWorldPos;
	private Camera _cam;
	private TailSpeedData _tailSpeedData = new TailSpeedData();

	public TailSpeedData TailSpeedData {
		get {
			return _tailSpeedData;
		}
	}

	/// <summary>
	/// Where the tail starts and its fruits are collected.
	/// </summary>
	public Vector3 ZeroWorldPosition {
		get {
			return _zeroWorldPos;
		}
	}

	/// <summary>
	/// The angle, in radians, from the screen's centre to where the tail starts.
	/// </summary>
	public float TailAngle {
		get {
			return _tailAngle;
		}
	}

	public void Init(int colorId, Vector3 position) {
		_colorId = colorId;
		_zeroWorldPos = position;
		_tailAngle = Mathf.Atan2(position.y, position.x);
		_cam = Global.OrthographicCamera;
	}

	/// <summary>
	/// Reads the touch for the node at nodeIndex; the first node of a drag always counts as a move.
	/// While the touch is down the drag counts as a move, updates the best-path indicators and shows
	/// the tail zoom over it.
	/// </summary>
	public void UpdateInputData(int nodeIndex) {
		InputActive = Input.touchCount > 0 && Input.GetTouch(0).phase != TouchPhase.Ended && Input.GetTouch(0).phase != TouchPhase.Canceled;

		if (!InputActive) {
			Moving = false;
			Stopped = true;
			return;
		}

		Vector3 rough = _cam.ScreenToWorldPoint(Input.GetTouch(0).position);

		Moving = nodeIndex == 0 || rough != inputRoughWorldPos;
		Stopped = !Moving;

		if (Moving) {
			Vector3 position = new Vector3(rough.x, rough.y, _zeroWorldPos.z);

			// The first tail of a mix stops following the touch, so it draws no length of its own.
			if (nodeIndex > 0 && !primaryTailIsMixed) {
				float length = Vector2.Distance((Vector2)inputWorldPos, (Vector2)position);
				ActualTailLength += length;
				TailLength += length;
			}

			inputRoughWorldPos = rough;
			inputWorldPos = position;
		}

		if (allowMovementCounter) {
			MovementCounter.Instance.Add();
		}

		BestPathMovements.Instance.UpdateIndicators(MixColorId != -1 ? MixColorId : _colorId, _colorId);

		HudManager.Instance.ShowTailZoom();
		HudManager.Instance.SetTailZoomPosition(inputWorldPos);
	}

	/// <summary>
	/// The tail is back: the drag's length joins the level's total.
	/// </summary>
	public void SetAsIddle() {
		TotalTailLength += TailLength;
		TailLength = 0f;
		ActualTailLength = 0f;
		InputActive = false;
		Moving = false;
		Stopped = true;
		inputRoughWorldPos = Vector3.zero;
		allowMovementCounter = true;
		primaryTailIsMixed = false;
		_tailSpeedData.SetAsIddle();
	}

	/// <summary>
	/// A new level: nothing drawn yet.
	/// </summary>
	public void Reset() {
		SetAsIddle();
		TotalTailLength = 0f;
		MixColorId = LastMixColorId = -1;
		_tailSpeedData.Reset();
	}
}
