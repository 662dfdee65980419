/*
 * Pops a notification in from zero scale with an elastic tween, moves it upward and optionally
 * wobbles it each LateUpdate, then shrinks it back to zero and destroys it. Awake decides whether
 * the exSprite's scale or the transform's localScale is animated, and every later tween uses that
 * same target. Animate starts the sequence: its tween's start callback turns on the per-frame
 * motion, and its completion calls OnNotifyComplete, whose own completion calls DestroyNotify,
 * which reports the removal to NotificationsManager by Type and Index. Subclasses hook in through
 * OnAwake and OnStart, or by overriding OnNotifyComplete.
 */
using UnityEngine;
using System;
using Holoville.HOTween.Core;
using Holoville.HOTween;

public class AbstractNotification : MonoBehaviour
{		
	private Vector3 _rot = new Vector3(1, 1, 1);
	private bool _destroyed;
	private Vector3 _pos;
	private bool _animating;
	private bool _oscillate;
	/// <summary>
	/// Delay before the shrink-out tween. Animate sets it.
	/// </summary>
	private float _transitionOutDelay = 0.5f;
	/// <summary>
	/// Units added to local y on each LateUpdate while animating, multiplied by TimeManager.Scale;
	/// zero turns the drift off.
	/// </summary>
	private float _movementY;
	/// <summary>
	/// Phase in radians, advanced by Speed each frame. Its cosine drives rotation and its sine and
	/// cosine drive the two scale axes.
	/// </summary>
	private float _rad;
	private Vector3 _or;
	private exSprite _spr;
	private Camera _cam;
	
	public ComboType Type = ComboType.None;
	/// <summary>
	/// "NONE" is the value that tells OnAnimateStart to play no sound.
	/// </summary>
	public string OnStartAudio = "NONE";		
	public bool StandardNotification;
	public bool Persistant;
	
	/// <summary>
	/// Awake overwrites this from whether an exSprite is attached, so the inspector value is never
	/// used.
	/// </summary>
	public bool UseExSpriteScaleOptimization = true;
	public float ScaleXOscillation = 0.3f;
	public float ScaleYOscillation = 0.3f;
	public float RotationOscillation = 10;
	public float Speed = 0.1f;
	
	public int Index;
	
	public exSprite Sprite
	{
		get
		{ 
			return _spr;
		}
	}
	
	public Camera Cam
	{
		get
		{ 
			return _cam;
		}
	}
	
	private void Awake()
	{
		// This checks the Type the object has at this point; a subclass that assigns Type in
		// OnAwake (as Adder does) does so after this check.
		StandardNotification = NotificationsManager.Instance.StandardTypes.Contains(Type);
		
		_cam = GameObject.FindGameObjectWithTag(CameraType.ORTHOGRAPHIC).camera;
		_spr = gameObject.GetComponent<exSprite>();
		
		UseExSpriteScaleOptimization = _spr != null;
		
		if(UseExSpriteScaleOptimization)
		{
			_spr.renderCamera = _cam;
			// The notification starts at zero scale and stays invisible until Animate's tween
			// grows it to 1.
			_spr.scale = Vector2.zero;
		}
		else
		{
			transform.localScale = Vector3.zero;
		}
		
		OnAwake();
	}
	
	private void Start()
	{
		_pos = transform.localPosition;

		OnStart();
	}
	
	private void LateUpdate() 
	{
		if(_animating)
		{
			if(_movementY != 0f)
			{
				// Movement and oscillation are scaled by TimeManager.Scale, so they freeze while
				// the game is paused. The drift starts from where the transform is now, so a
				// position tween still shows.
				_pos = transform.localPosition;
				_pos.y += _movementY * TimeManager.Scale;
				transform.localPosition = _pos;
			}
			
			if(_oscillate)
			{	
				_rad += (Speed * TimeManager.Scale);
				// With RotationOscillation 10, the z angle swings between -10 and +10 degrees.
				_rot = new Vector3(0, 0, Mathf.Cos(_rad) * RotationOscillation);
				transform.localRotation = Quaternion.Euler(_rot);
				
				if(UseExSpriteScaleOptimization)
				{
					// Each frame moves halfway toward the target, so the scale eases rather than
					// snapping. At _rad 0 with the default 0.3 factors the target is (1, 1.3).
					_spr.scale = Vector2.Lerp(_spr.scale, new Vector2(1 + (Mathf.Sin(_rad) * ScaleXOscillation), 1 + (Mathf.Cos(_rad) * ScaleYOscillation)), 0.5f);
				}
				else
				{
					transform.localScale = Vector3.Lerp(gameObject.transform.localScale, new Vector3(1 + (Mathf.Sin(_rad) * ScaleXOscillation), 1 + (Mathf.Cos(_rad) * ScaleYOscillation), 1), 0.5f);
				}
			}
		}
	}
	
	protected virtual void OnAwake()
	{
		
	}
	
	protected virtual void OnStart()
	{
		
	}

	protected virtual void OnNotifyComplete()
	{
		if(UseExSpriteScaleOptimization)
		{
			// Waits _transitionOutDelay, shrinks to zero over 0.5 s with EaseInBack, and destroys
			// the object on completion.
			TweenParms parms = new TweenParms().Delay(_transitionOutDelay).Prop("scale", new Vector2(0, 0)).Ease(EaseType.EaseInBack).OnComplete(DestroyNotify);
			HOTween.To(_spr, 0.5f, parms);
		}
		else
		{
			TweenParms parms = new TweenParms().Delay(_transitionOutDelay).Prop("localScale", new Vector3(0, 0, 0)).Ease(EaseType.EaseInBack).OnComplete(DestroyNotify);
			HOTween.To(transform, 0.5f, parms);
		}
	}
	
	public void DestroyNotify()
	{
		// _destroyed guards against destroying twice, for example from both a tween completion and an
		// external call.
		if(gameObject != null && !_destroyed)
		{
			if(UseExSpriteScaleOptimization)
			{
				// Kills any tweens on the animated target so none can call back into a destroyed
				// object.
				HOTween.Kill(_spr);
			}
			else
			{
				HOTween.Kill(transform);
			}
			
			_animating = false;
			
		    NotificationsManager.Instance.DestroyNotification(Type, Index);
			
			Destroy(gameObject);
		}
		
		// Set even when the branch was skipped, so later calls do nothing.
		_destroyed = true;
	}
	
	protected virtual void OnAnimateStart()
	{
		if(OnStartAudio != "NONE") 
		{
			Global.SoundFxAudioManager.PlayOneShotAudio(OnStartAudio, Vector3.zero, 1, false, 1);
		}
		
		_animating = true;
	}
	
	/// <summary>
	/// movement is added per LateUpdate, not in total. The grow tween takes 1 s, runs in
	/// FixedUpdate and starts after transitionInDelay. Drift and wobble begin only when
	/// OnAnimateStart fires at the tween's start.
	/// </summary>
	public virtual void Animate(float transitionOutDelay = 0.5f, float transitionInDelay = 0.0f, float movement = 4f, bool oscillate = false)
	{
		_transitionOutDelay = transitionOutDelay;
		_movementY = movement;
		_oscillate = oscillate;
		
		if(UseExSpriteScaleOptimization)
		{
			TweenParms parms = new TweenParms().Delay(transitionInDelay).Prop("scale", new Vector2(1, 1)).Ease(EaseType.EaseOutElastic)
				.OnStart(OnAnimateStart).OnComplete(OnNotifyComplete).UpdateType(UpdateType.FixedUpdate);
			HOTween.To(_spr, 1, parms);
		}
		else
		{
			TweenParms parms = new TweenParms().Delay(transitionInDelay).Prop("localScale", new Vector3(1, 1, 1)).Ease(EaseType.EaseOutElastic)
				.OnStart(OnAnimateStart).OnComplete(OnNotifyComplete).UpdateType(UpdateType.FixedUpdate);
			HOTween.To(transform, 1, parms);
		}
	}	
}
