/*
 * Binds the sprite's render camera to the camera tagged orthographic and plays the sprite's
 * default animation on request. Percent is only stored; nothing here reads it.
 */
using UnityEngine;

public class PreLoader : MonoBehaviour {
	public bool Inverse = false;
	private exSprite _sprite;
	private exSpriteAnimation _animation;
	private float _percent = 0f;

	private void Awake () {
		_sprite = gameObject.GetComponent<exSprite>();
		_sprite.renderCamera = GameObject.FindGameObjectWithTag(CameraType.ORTHOGRAPHIC).camera;
		_animation = gameObject.GetComponent<exSpriteAnimation>();
		Percent = _percent;
	}

	public exSpriteAnimation SpriteAnimation {
		get {
			return _animation;
		}
	}
	
	public float Percent {
		get {
			return _percent;
		}
		set {
			_percent = value;
		}
	}

	public void Play() {
		_animation.PlayDefault();
	}
}
