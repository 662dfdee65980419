/*
 * Moves and turns the attached camera toward the first touch, measured from the screen centre and
 * scaled by MovementClampFactor. With no touch, the camera eases back to the centre at its
 * original depth. Nothing runs below RequiredShaderLevel.
 */
using UnityEngine;

public class LookAtTouch : MonoBehaviour { 
	public int RequiredShaderLevel = 20;
	public bool Enabled = false;
	public bool Rotate = true;
	public bool Move = true;
	public int DistanceX = 100;
	public int DistanceY = 100;
	public float Tolerance = 0.01f;
	public bool UseEasing = true;
	public float Easing = 0.1f;
	public Vector3 MovementClampFactor = new Vector3 (0.4f, 0.4f, 0.4f);
	
	private float _x;
	private float _y;
	private float _z;
	private Vector3 _pos = Vector3.zero;
	private Vector3 _lastpos = Vector3.zero;
	private Vector3 _camPosition;
	private float _originalCamZ;
	private Quaternion _camRotation = Quaternion.identity;
	private Camera _cam;
	private float _sqrTolerance;

	private void Awake () {
		// The squared tolerance is compared with sqrMagnitude, which avoids a square root.
		_sqrTolerance = Tolerance * Tolerance;
		_cam = gameObject.camera;
		_originalCamZ = _cam.transform.position.z;
		_camPosition = new Vector3 (0, 0, _originalCamZ);
	}
	
	private void LateUpdate () {
		if (SystemInfo.graphicsShaderLevel >= RequiredShaderLevel) {
			if (Input.touches.Length > 0) {
				Enabled = true;
				_x = -Screen.width * 0.5f + Input.GetTouch(0).position.x;
				_y = -Screen.height * 0.5f + Input.GetTouch(0).position.y;
			} else {
				Enabled = false;
			}
				
			if (Enabled) {
				_pos.x = _x;
				_pos.y = _y;
				_pos.z = _z;
				// The target point is scaled here.
				_pos = Vector3.Scale(_pos, MovementClampFactor);
				// Moves smaller than Tolerance keep the previous target, which stops jitter from
				// small finger movements.
				if ((_lastpos - _pos).sqrMagnitude > _sqrTolerance) {
					_camRotation = Quaternion.LookRotation(_pos - transform.position);

					_camPosition.x = _pos.x;
					_camPosition.y = _pos.y;					
					// The camera position is scaled a second time, so a touch 100 pixels right of
					// centre with factor 0.4 gives a target point of 40 and a camera x of 16.
					_camPosition = Vector3.Scale(_camPosition, MovementClampFactor);
					_camPosition.z = _originalCamZ;
				}
				_lastpos = _pos;
			} else {
				_pos = Vector3.zero;
				_camRotation = Quaternion.LookRotation(_pos - transform.position);
				_camPosition.x = 0;
				_camPosition.y = 0;
				_camPosition.z = _originalCamZ;
			}
			
			
			if (Move) {
				// Easing is the fraction of the remaining distance covered in each LateUpdate, so
				// the speed of the approach depends on frame rate.
				transform.position = UseEasing ? Vector3.Lerp(transform.position, _camPosition, Easing) : _camPosition;
			}
			if (Rotate) {
				transform.rotation = UseEasing ? Quaternion.Slerp(transform.rotation, _camRotation, Easing) : _camRotation;
			}				
		}
	}
}
