/*
 * Keeps the inherited camera's orthographic size at half the screen height, rechecked every frame.
 */
using UnityEngine;

public class AutoSize : MonoBehaviour {
	private float _screenHeight;
	
	private void Awake() {
		_screenHeight = Screen.height;
	}
	
	private void Update() {
		if (Screen.height != _screenHeight) {
			_screenHeight = Screen.height;
			camera.orthographicSize = Screen.height * 0.5f;
		}
	}
}
