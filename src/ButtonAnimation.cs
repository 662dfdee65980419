/*
 * Plays a press effect on a button by tweening from 90% of its stored scale back to full scale
 * with an overshooting ease. The tween ignores time scale. The exSprite's own scale is used when
 * an exSprite is present and the flag is set; otherwise the transform's local scale is used.
 */
using UnityEngine;
using Holoville.HOTween;

public class ButtonAnimation : MonoBehaviour {	
	public bool UseExSpriteScaleOptimization = true;
	
	private Vector3 _scale;
	private Vector3 _scaleToAnimate;
	private Vector2 _exScale;
	private Vector2 _exScaleToAnimate;
	private float _animationTime = 0.3f;
	private exSprite _sprite;
	private Camera _cam;
	
	public float AnimationTime {
		get {
			return _animationTime;
		}
	}
	
	private void Awake () {
		_sprite = gameObject.GetComponent<exSprite>();
		// The sprite path stays on only if an exSprite component exists.
		UseExSpriteScaleOptimization = UseExSpriteScaleOptimization ? _sprite != null : false;
		StoreOriginalSpecs();
	}

	/// <summary>
	/// Call this again whenever the resting scale changes, because PlayAnimation always restores
	/// these stored values.
	/// </summary>
	public void StoreOriginalSpecs() {
		if (UseExSpriteScaleOptimization) {
			_cam = GameObject.FindGameObjectWithTag(CameraType.ORTHOGRAPHIC).camera;
			_sprite.renderCamera = _cam;
			_exScale = _sprite.scale;
			_exScaleToAnimate = _exScale;
			_exScaleToAnimate.Scale(new Vector2(0.9f, 0.9f));
		} else {
			_scale = transform.localScale;
			_scaleToAnimate = _scale;
			_scaleToAnimate.Scale(new Vector3(0.9f, 0.9f, 1));
		}
	}
	
	/// <summary>
	/// The scale is reset to the stored full size first; HOTween.From then starts at the 0.9 scale
	/// and animates back to that size.
	/// </summary>
	public void PlayAnimation() {
		UseExSpriteScaleOptimization = UseExSpriteScaleOptimization ? _sprite != null : false;
		if (UseExSpriteScaleOptimization) {
			_sprite.scale = _exScale;
			TweenParms parms = new TweenParms().Prop("scale", _exScaleToAnimate).Ease(EaseType.EaseOutBack).UpdateType(UpdateType.TimeScaleIndependentUpdate);
			HOTween.From(_sprite, _animationTime, parms);
		} else {
			transform.localScale = _scale;
			TweenParms parms = new TweenParms().Prop("localScale", _scaleToAnimate).Ease(EaseType.EaseOutBack).UpdateType(UpdateType.TimeScaleIndependentUpdate);
			HOTween.From(transform, _animationTime, parms);
		}
	}
}
