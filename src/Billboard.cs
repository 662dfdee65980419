/*
 * Turns this object each frame to face the camera about its vertical axis only, optionally half a
 * turn further, and removes itself on low-performance settings.
 */
using UnityEngine;

/// <summary>
/// BillBoard.
/// </summary>
public class Billboard : MonoBehaviour
{

    public Camera CameraToLook;
	private Vector3 _pos = Vector3.zero;
	private Vector3 _camPos = Vector3.zero;
	public bool Flip = false;
	private Vector3 _flippedAngle;
	
	void Awake()
	{
	    if(CameraToLook == null)
	        CameraToLook = Global.PerspectiveCamera;

	    if(Global.LOW_PERFORMANCE)
	        Destroy(this);
	}
	
	//Rotate all GameObjects to face same direction as the camera
	void LateUpdate()
	{
		_camPos = CameraToLook.transform.position;
		_pos = _camPos - transform.position;
		// Zeroing x and z keeps only the height gap: camera (3,5,-10), object (0,1,0) gives _pos
		// (0,4,0), so LookAt aims level at (3,1,-10).
		_pos.x = _pos.z = 0;
		gameObject.transform.LookAt(_camPos - _pos);
		
		if(Flip)
		{
			_flippedAngle = gameObject.transform.rotation.eulerAngles;
			_flippedAngle.y += 180;
			gameObject.transform.rotation = Quaternion.Euler(_flippedAngle);
		}
	}
}
