/*
 * Moves and turns this camera toward the mouse while the left button is held, and returns it to
 * centre otherwise. Each LateUpdate, when the device's shader level reaches RequiredShaderLevel,
 * the cursor offset from the screen middle is scaled by MovementClampFactor. The target rotation
 * and position are recomputed only when that point moved more than Tolerance, and Move and Rotate
 * apply them, eased by Easing or set at once.
 */
using UnityEngine;

/// <summary>
/// 3D efect that applies a little camera movement on the target object
/// </summary>
public class LookAtMouse : MonoBehaviour
{
    public bool Enabled = false;



	public int RequiredShaderLevel = 20;

	public bool Rotate = true;
	
	public bool Move = true;
	
	public int DistanceX = 100;
	
	public int DistanceY = 100;

	public float Tolerance = 0.01f;
	
	public bool UseEasing = true;
	
	public float Easing = 0.1f;
	
	public Vector3 MovementClampFactor = new Vector3(0.4f, 0.4f, 0.4f);

    private float _x = 0f;
	private float _y = 0f;
	private float _z = 0f;

	private Camera _cam;

	private float _originalCamZ;

	private Vector3 _pos = Vector3.zero;

    private Vector3 _lastpos = Vector3.zero;

	private Vector3 _camPosition;

	private Quaternion _camRotation = Quaternion.identity;

	private float _sqrTolerance = 0f;

	void Awake()
	{
		_sqrTolerance = Tolerance*Tolerance;
		_cam = this.gameObject.camera;
		// The starting z is kept so later moves change only x and y.
		_originalCamZ = _cam.transform.position.z;
		_camPosition = new Vector3(0f,0f,_originalCamZ);
	}

	void LateUpdate()	//Update was misbehaving
	{
		if(SystemInfo.graphicsShaderLevel >= RequiredShaderLevel)
		{


			//Some option to make the camera focus on the game.
			if(Input.GetMouseButton(0))
			{
				// Enabled follows the button on every frame, so a value set elsewhere lasts only
				// until the next LateUpdate.
				Enabled = true;

				// On a 1024 by 768 screen a click at (712, 384) gives _x 200 and _y 0.
				_x = -Screen.width*0.5f + Input.mousePosition.x;
				_y = -Screen.height*0.5f + Input.mousePosition.y;
			}
			else
			{
				Enabled = false;
			}

			if(Enabled)
			{
				//position
				_pos.x = _x;
				_pos.y = _y;
				_pos.z = _z;

				//clamp
				_pos = Vector3.Scale(_pos, MovementClampFactor);
				if((_lastpos-_pos).sqrMagnitude>_sqrTolerance)
				{
					//rotation
					_camRotation = Quaternion.LookRotation(_pos-transform.position);
					//for translation of camera, we can ignore the lookAt stuff
				    _camPosition.x = _pos.x;
				    _camPosition.y = _pos.y;
					// The factor is applied a second time here: _pos.x 80 from _x 200 becomes
					// camera x 32.
					_camPosition = Vector3.Scale(_camPosition,MovementClampFactor);
				    _camPosition.z = _originalCamZ;
				}
                _lastpos = _pos;
			}
			else //center
			{
				_pos = Vector3.zero;
				// Centring aims the camera from where it is toward the world origin.
				_camRotation = Quaternion.LookRotation(_pos-transform.position);
				_camPosition.x = 0f;
				_camPosition.y = 0f;
				_camPosition.z = _originalCamZ;
			}
			//movement
			if(Move) transform.position = UseEasing?Vector3.Lerp(transform.position, _camPosition, Easing):_camPosition;
			//rotation
			if(Rotate) transform.rotation = UseEasing?Quaternion.Slerp(transform.rotation, _camRotation, Easing):_camRotation;
		}
	}
}
