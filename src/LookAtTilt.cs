/*
 * Moves and turns this camera toward a point taken from the device's tilt. Each Update, while
 * LOW_PERFORMANCE is off and an accelerometer is present or DEBUG is set, acceleration x and y are
 * scaled by ForceX and ForceY. The target rotation and position are recomputed only when that
 * point moved more than Tolerance, and Move and Rotate apply them, eased by Easing or set at once;
 * without the accelerometer or DEBUG it returns to centre.
 */
using UnityEngine;

/// <summary>
/// 3D efect that applies a little camera movement on the target object
/// </summary>
public class LookAtTilt : MonoBehaviour
{
    public bool DEBUG = false;
    public bool Enabled = false;



	public bool Rotate = true;

	public bool Move = true;
	
	public float ForceX = 10f;
	
	public float ForceY = 10f;
	
	public float Tolerance = 0.01f;
	
	public bool UseEasing = true;
	
	public float Easing = 0.2f;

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
		_originalCamZ = _cam.transform.position.z;
		_camPosition = new Vector3(0f,0f,_originalCamZ);

        // Awake removes the component on low-performance settings; Update checks the flag again
        // and does nothing while it is set.
        if(Global.LOW_PERFORMANCE) Destroy(this);
	}

    void Update()
	{
        if(!Global.LOW_PERFORMANCE)
        {
		    if(SystemInfo.supportsAccelerometer || DEBUG)
		    {
				Enabled = true;

				// An acceleration x of 0.3 with ForceX 10 gives camera x 3; no clamp factor is
				// applied here.
				_x = Input.acceleration.x*ForceX;

				_y = Input.acceleration.y*ForceY;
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

			   // Small shifts within Tolerance leave the last target in place, which damps jitter
			   // from sensor noise.
			   if((_lastpos-_pos).sqrMagnitude>_sqrTolerance)
                {
				    //rotation
				    _camRotation = Quaternion.LookRotation(_pos-transform.position);
				    //for translation of camera, we can ignore the lookAt stuff
				    _camPosition.x = _pos.x;
				    _camPosition.y = _pos.y;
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
