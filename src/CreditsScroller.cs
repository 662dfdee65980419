/*
 * Moves its transform along one axis each frame, either by the first touch's drag delta or, with
 * no touch, by speed units per frame. Once the position leaves its range, it returns to the start,
 * or scrolling stops when loop is off. The new position is applied at the end of each Update.
 */
using UnityEngine;

public class CreditsScroller : MonoBehaviour {
	public bool inputActive = false;
	public float height = 0f;
	public float width = 0f;
	public float speed = 1f;
	public bool loop = true;
	public CreditsScrollerType type;
	private bool _running = true;
	
	private Vector3 _initialPosition;
	private Vector3 _position;
	private Vector3 _delta;
	private Touch _touch;
	private Vector3 _offset;
	private Vector3 _lastPosition;
	private TouchPhase _phase;
	private bool _firstInput;
	
	private void Start () {
		_initialPosition = _position = transform.position;
		_running = true;
	}
	
	private void Update () {
		inputActive = Input.touchCount > 0;
		if (inputActive) {
			_touch = Input.GetTouch(0);
			_phase = _touch.phase;
			_delta = _touch.deltaPosition;
		}
		// Only a Moved touch shifts the position, and a Began touch restarts automatic scrolling
		// after a non-looping stop.
		if (inputActive) {
			if (_phase == TouchPhase.Moved) {
				if (type == CreditsScrollerType.VERTICAL) {
					_position.y = _position.y + _delta.y;
				} else {
					_position.x = _position.x + _delta.x;	
				}
			} else if (_phase == TouchPhase.Began) {
				_running = true;
			}
		} else if (_running) {
			if (type == CreditsScrollerType.VERTICAL) {
				_position.y = _position.y + speed;
			} else {
				_position.x = _position.x + speed;
			}
		}
		
		if (type == CreditsScrollerType.VERTICAL) {
			// Vertical bounds are checked only for positive speed, from the start position up to
			// height.
			if (speed > 0) {
				if (_position.y > height) {
					if(!loop) _running = false;
					_position = _initialPosition;
				} else if (_position.y < _initialPosition.y) {
					if(!loop) _running = false;
					_position = _initialPosition;
				}
			}
		} else {
			// Horizontal bounds are checked only for negative speed; the far limit leaves half the
			// reference width visible, so width 2000 gives -(2000 - 384) = -1616.
			if (speed < 0) {
				if (_position.x < -(width - (AlignmentManager.Instance.ORIGINAL_RESOLUTION.x * 0.5f))) {
					// Without looping, the position is held at that limit instead of jumping back.
					if(!loop) {
						_running = false;
						_position.x = -(width - (AlignmentManager.Instance.ORIGINAL_RESOLUTION.x * 0.5f));
					}else{
						_position = _initialPosition;
					}
				} else if (_position.x > _initialPosition.x) {
					if(!loop) _running = false;
					_position = _initialPosition;
				}
			}
		}
		
		transform.position = _position;
	}
}
