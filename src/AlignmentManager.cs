/*
 * Maps the screen onto a virtual space built from a 768x1024 reference and keeps six static screen
 * anchors, inset by a margin, for placing interface elements. Whichever reference side fits the
 * screen's aspect ratio is kept, and the other side is scaled to match. Start registers the
 * instance and runs the first layout. UpdateInterface must be called again after a resolution
 * change.
 */
using UnityEngine;

public class AlignmentManager : MonoBehaviour {
	public Camera camera;
	public float interfaceMargin = 15f;
	/// <summary>
	/// Only x and y are written, so z stays zero. These six anchors are shared by every instance.
	/// </summary>
	public static Vector3 TL;
	public static Vector3 TR;
	public static Vector3 TC;
	public static Vector3 BC;
	public static Vector3 BL;
	public static Vector3 BR;
	public readonly Vector2 ORIGINAL_RESOLUTION = new Vector2(768, 1024);
	
	private float right;
	private float left;
	private float bottom;
	private float top;
	private float aspect;
	private float originalAspect;
	private Vector2 resolution;
	
	private static AlignmentManager _instance;
	public static AlignmentManager Instance {
		get {
			return _instance;
		}
	}
	
	private void Start () {
		if (_instance != null) {
			Debug.Log("MORE THAN ONE INSTANCE OF ALIGNMENTMANAGER RUNNING AT: " + this.gameObject.name);
		}
		_instance = this;
		originalAspect = ORIGINAL_RESOLUTION.x / ORIGINAL_RESOLUTION.y;
		UpdateInterface(); 
	}
	
	private void OnDestroy() {
		if (_instance == this) {
			_instance = null;
		}
	}
	
	public void UpdateInterface() {
		resolution.x = Screen.width;
		resolution.y = Screen.height;
		aspect = resolution.x / resolution.y;
		
		if (Mathf.Approximately(aspect, originalAspect)) {
			right = ORIGINAL_RESOLUTION.x * 0.5f;
			left = -right;
			top = ORIGINAL_RESOLUTION.y * 0.5f;
			bottom = -top;
		} else if (aspect > originalAspect) {
			right = ORIGINAL_RESOLUTION.x * 0.5f;
			left = -right;
			top = (resolution.y * ORIGINAL_RESOLUTION.x / resolution.x) * 0.5f;
			bottom = -top;
		} else {
			top = ORIGINAL_RESOLUTION.y * 0.5f;
			bottom = -top;
			right = (resolution.x * ORIGINAL_RESOLUTION.y / resolution.y) * 0.5f;
			left = -right;
		}
				
		TL.x = left + interfaceMargin; TL.y = top - interfaceMargin;
		TR.x = right - interfaceMargin; TR.y = top - interfaceMargin;
		TC.x = 0; TC.y = top - interfaceMargin;
		BL.x = left + interfaceMargin; BL.y = bottom + interfaceMargin;
		BR.x = right - interfaceMargin; BR.y = bottom + interfaceMargin;
		BC.x = 0; BC.y = bottom + interfaceMargin;
	}
}
