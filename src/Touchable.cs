using System.Collections;
using UnityEngine;

/// <summary>
/// A touch that begins over the collider, seen from the orthographic camera, reaches InternalTouch;
/// OnTouch follows after delayEvent real seconds, so paused screens still answer. A touch is refused
/// before InternalTouch while disabled or while TouchManager is paused, as buttons act in their overrides.
/// </summary>
public class Touchable : MonoBehaviour
{
	public string id;

	public float delayEvent;

	public event TouchableHandle OnTouch;

	private bool _enabled = true;

	public virtual void Awake() {
	}

	public void Enable() {
		_enabled = true;
	}

	public void Disable() {
		_enabled = false;
	}

	void Update() {
		if (!_enabled || TouchManager.IsPaused || Input.touchCount == 0 || Input.GetTouch(0).phase != TouchPhase.Began || !gameObject.collider) {
			return;
		}
		Camera cam = Global.OrthographicCamera;
		RaycastHit hit;
		if (cam != null && gameObject.collider.Raycast(cam.ScreenPointToRay(Input.GetTouch(0).position), out hit, cam.far)) {
			InternalTouch();
		}
	}

	public virtual void InternalTouch() {
		StartCoroutine(RaiseTouch(delayEvent));
	}

	private IEnumerator RaiseTouch(float delay) {
		float end = Time.realtimeSinceStartup + delay;
		while (Time.realtimeSinceStartup < end) {
			yield return null;
		}
		if (OnTouch != null) {
			OnTouch(this);
		}
	}
}
