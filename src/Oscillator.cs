/*
 * Moves an object back and forth around base values in rotation, scale and position, using sine
 * and cosine curves. A coroutine, started by StartOscillator, repeats one tick every Frequency
 * seconds while Running is true, and it skips a tick's work while the game is paused. Setup,
 * called from Start, fills in any unset base values from the object's current state and starts the
 * loop if Running is already set. Each tick moves every phase forward by its speed times
 * _speedFade and TimeManager.Scale, then moves scale and position halfway toward their targets. A
 * channel whose amplitude is zero instead checks whether the object sits within 0.003 of its
 * Original value, and locks that channel when it does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Oscillator : MonoBehaviour
{
	public bool Running;
	public bool CheckForLowPerformanceBlock;
	/// <summary>
	/// Setup turns this off when no exSprite is found; when it is on, scale goes to the sprite's 2D
	/// scale instead of the transform.
	/// </summary>
	public Boolean UseExSpriteScaleOptimization = true;
	/// <summary>
	/// When on, each tick moves transform.localScale toward one, and a scale lock also needs that
	/// scale to be exactly one.
	/// </summary>
	public Boolean PrepareForDrawCallBatching = true;
	public float Frequency = .02F;
	public float ScaleOscillationX, ScaleOscillationY, PosOscillationX, PosOscillationY;
	public bool AllowFlip;
	public float RotationOscillation;	
	
	//Delay	
	public float DelayX;
	public float DelayY;
	public float DelayRot;
	
	public float SpeedRadiansPX;
	public float SpeedRadiansPY;
	public float SpeedRadiansR;
	public float SpeedRadiansSX;
	public float SpeedRadiansSY;	
	/// <summary>
	/// NaN here, and zero for SettedPosition and SettedScale, mean unset; Setup then copies the
	/// object's current value, so a real zero target is replaced.
	/// </summary>
	public float SettedRotation = float.NaN;
	public Vector3 SettedPosition;
	public Vector3 SettedScale;
		
	/// <summary>
	/// The lock checks compare the current rotation, scale and position against these values.
	/// </summary>
	public Vector3 OriginalScale;
	public Vector3 OriginalPosition;
	public float OriginalRotation;
	public float RotOscillation { get{ return _cosRot; } }
	/// <summary>
	/// These hold the last sine and cosine values; when a channel's speed is zero its value stays
	/// fixed from the last tick it moved.
	/// </summary>
	float _sinPosX, _cosPosY, _sinScaleX, _cosScaleY, _cosRot, _speedFade, _phasePosX, _phasePosY, _phaseRot, _phaseScaleX, _phaseScaleY;
	float _posSqrDistance, _rotSqrDistance, _sclSqrDistance;
	exSprite _spr;
	bool _blockFlip;
	private Vector2 _sprScl;
	private float _speedFadeIncrement = .05f;
	
	private bool _started;
	public exSprite Sprite { get{ return _spr; } set{ _spr = value; } }
	
	bool _lowPerformanceBlock;
	/// <summary>
	/// speedFade is the starting speed factor. It grows by _speedFadeIncrement each tick up to 1,
	/// so passing 0 fades the motion in from rest.
	/// </summary>
	public void StartOscillator(float speedFade = 0){		
		if(CheckForLowPerformanceBlock){
			// The flag is read only while the check is on, so a block that is set stays set until
			// a later call reads false.
			_lowPerformanceBlock = Global.LOW_PERFORMANCE;
		}
		
		if(_lowPerformanceBlock) return;
		_speedFade = speedFade;
		Running = true;
		// Stopping by name first keeps a single loop running; two loops would each move the phases
		// forward, doubling the speed.
		StopCoroutine("UpdateOscillator");
		StartCoroutine("UpdateOscillator");
	}
	
	public void StopOscillator(){
		Running = false;
		StopCoroutine("UpdateOscillator");
	}
	
	/// <summary>
	/// Resetting _speedFade to 0 makes the motion fade in again from rest.
	/// </summary>
	public void SetSpeedFadeIncrement(float speedFadeIncrement = .05f, bool reset = true){
		_speedFadeIncrement = speedFadeIncrement;
		if(reset) _speedFade = 0;
	}
	
	public void ResetScales(Vector3 ls, Vector2 ss){
		if(_spr) _spr.scale = ss;
		transform.localScale = ls;
	}
	
	public void ResetPosition(Vector3 p){
		if(UseRigidBody){
			this.gameObject.rigidbody.MovePosition(p);
		}else{
			transform.position = p;
		}
	}
	
	void Start(){
		Setup();
	}
	
	Vector3 _p, _ls, _lr;
	
	float _sqrLimit = .000009F;
	bool _firstPass = true;
	public void Setup(){
		// This check runs in Setup and replaces any value set in the inspector.
		UseRigidBody = this.gameObject.rigidbody != null;
		_spr = _spr == null ? this.GetComponent<exSprite>() : _spr;		
		UseExSpriteScaleOptimization = UseExSpriteScaleOptimization ? _spr != null : false;
		
		if(SettedPosition == Vector3.zero) SettedPosition = UseRigidBody ? this.rigidbody.position : this.transform.position;
		if(SettedScale == Vector3.zero) SettedScale = UseExSpriteScaleOptimization ? new Vector3(_spr.scale.x, _spr.scale.y, 1) : this.transform.localScale;
		if(float.IsNaN(SettedRotation)) SettedRotation = this.transform.localRotation.eulerAngles.z;
		
		// A Running value set before Setup starts the motion here, fading in from rest.
		if(Running) StartOscillator(0);
		
		_started = true;
	}
	
	void OnEnable(){
		// The _started guard stops the motion from running before Setup has captured the base
		// values.
		if(Running && _started) StartOscillator(0);
	}
	
	IEnumerator UpdateOscillator(){
		while(Running){
			// While paused, no phase or fade changes, but the loop keeps waiting and checking.
			if(!TimeManager.IsPaused){
				if(!RotLocked){
					// Phase advances per tick, not per second. With speed .1, _speedFade 1, Scale 1 and
					// Frequency .02, that is about 5 radians per second.
					_phaseRot += SpeedRadiansR * _speedFade * TimeManager.Scale;
					_cosRot = Mathf.Cos(_phaseRot + DelayRot);
					
					_lr = this.transform.localEulerAngles; 
					
					// With no rotation amplitude, rotation is never written; it is only tested for
					// the lock.
					if(Mathf.Approximately(RotationOscillation, 0)){
						// _sqrLimit .000009 is 0.003 squared, so both sides are squared
						// distances.
						_rotSqrDistance =(_lr - new Vector3(0, 0, OriginalRotation)).sqrMagnitude; //ROTATION LOCKED VERIFICATION			
						RotLocked = _rotSqrDistance <= _sqrLimit;
						
					}else{
						// Rotation is set straight to its target each tick, while scale and
						// position only move halfway.
						this.transform.localEulerAngles = new Vector3(0, 0, SettedRotation + (_cosRot * RotationOscillation));						
					}					
				}
				
				// With AllowFlip on, scale keeps updating after it locks, so the sprite can still
				// flip.
				if(!SclLocked || AllowFlip){
					if(SpeedRadiansSX != 0){
						_phaseScaleX += SpeedRadiansSX * _speedFade * TimeManager.Scale;
						_sinScaleX = Mathf.Sin(_phaseScaleX + DelayX);
					}
					
					if(SpeedRadiansSY != 0){
						_phaseScaleY += SpeedRadiansSY * _speedFade * TimeManager.Scale;
						_cosScaleY = Mathf.Cos(_phaseScaleY + DelayY);
					}
					
					_ls = this.transform.localScale;				
					
					if(Mathf.Approximately(ScaleOscillationX, 0) && Mathf.Approximately(ScaleOscillationY, 0)){
						//SCALE LOCKED VERIFICATION
						if(UseExSpriteScaleOptimization){
							_sclSqrDistance = (((Vector2)OriginalScale) - _sprScl).sqrMagnitude;
						}else{
							_sclSqrDistance = (OriginalScale - _ls).sqrMagnitude;
						}
						
						SclLocked = _sclSqrDistance <= _sqrLimit;
						// With batching on, the lock holds only when the transform scale is
						// exactly one.
						if(SclLocked && PrepareForDrawCallBatching){
							SclLocked = this.transform.localScale == Vector3.one;
						}
					}
					
					// Each tick halves the gap to one; a gap of 1 on one axis drops below 0.003
					// after about nine ticks, and then snaps to one.
					if(PrepareForDrawCallBatching && _ls != Vector3.one){
						if((_ls - Vector3.one).sqrMagnitude >= _sqrLimit){
							this.transform.localScale = Vector3.Lerp(_ls, Vector3.one, .5F);
						}else{
							this.transform.localScale = Vector3.one;
						}						
					}
					
					if(UseExSpriteScaleOptimization){
						_sprScl.x = SettedScale.x + (_sinScaleX * ScaleOscillationX);
						_sprScl.y = SettedScale.y + (_cosScaleY * ScaleOscillationY);
						
						// When the X position swing is near an extreme (|sin| above .98),
						// _lastFlip takes that sign and further flips are blocked. The sign comes
						// from the last tick, because position updates after scale.
						if(AllowFlip && !_blockFlip && Tools.FloatAbs(_sinPosX) > .98F){
							_blockFlip = true;
							_lastFlip = Mathf.Round(_sinPosX);
						}
						
						// The block lifts once the sine rounds to the opposite sign. For example,
						// after a flip at .99 it lifts when sin drops below -0.5.
						if(-Mathf.Round(_sinPosX) == _lastFlip){
							_blockFlip = false;
						}
						
						// Without AllowFlip, only the first pass applies the mirror.
						if(AllowFlip || _firstPass){
							// The first pass with a positive SpeedRadiansPX starts the sprite
							// mirrored (-1) and then clears _firstPass.
							if(_firstPass && SpeedRadiansPX > 0){
								_lastFlip = -1;
								_firstPass = false;
							}
							
							_sprScl.x *= _lastFlip;
						}
						
						if(_spr) _spr.scale = Vector2.Lerp(_spr.scale, _sprScl, .5F);
					}else{
						// When the sprite path is off, the sprite's own scale is moved toward one
						// so that only the transform carries the oscillation.
						if(_spr && _spr.scale != Vector2.one) _spr.scale = Vector2.Lerp(_spr.scale, Vector3.one, .5F);
						this.transform.localScale = Vector3.Lerp(_ls, new Vector3(this.SettedScale.x + (_sinScaleX * this.ScaleOscillationX), this.SettedScale.y + (_cosScaleY * this.ScaleOscillationY), this.SettedScale.z), .5F);
					}					
				}
				
				if(!PosLocked){
					// A rigidbody's position is used when one exists, so the change goes through
					// physics.
					_p = UseRigidBody ? this.rigidbody.position : this.transform.position;
					
					if(Mathf.Approximately(PosOscillationX, 0) && Mathf.Approximately(PosOscillationY, 0)){
						_posSqrDistance =(OriginalPosition - _p).sqrMagnitude; //POSITION LOCKED VERIFICATION
						PosLocked = _posSqrDistance <= _sqrLimit;
					}
					
					// Work is skipped when the object already sits at its base position and both
					// amplitudes are zero.
					if(_p != SettedPosition || PosOscillationX != 0 || PosOscillationY != 0){
						if(SpeedRadiansPX != 0){
							_phasePosX += SpeedRadiansPX * _speedFade * TimeManager.Scale;
							_sinPosX = Mathf.Sin(_phasePosX + DelayX);
						}
						
						if(SpeedRadiansPY != 0){
							_phasePosY += SpeedRadiansPY * _speedFade * TimeManager.Scale;
							_cosPosY = Mathf.Cos(_phasePosY + DelayY);
						}
						
						_p = Vector3.Lerp(_p, new Vector3(SettedPosition.x + (_sinPosX * PosOscillationX), SettedPosition.y + (_cosPosY * PosOscillationY), SettedPosition.z), .5F);
						
						if(UseRigidBody){
							this.gameObject.rigidbody.MovePosition(_p);						
						}else{
							this.transform.position = _p;						
						}
					}				
				}
				// With increment .05, _speedFade takes about 20 ticks to reach 1. It can exceed 1 by less
				// than one increment for a single tick.
				_speedFade = _speedFade < 1 ? _speedFade + _speedFadeIncrement : 1;
				// This copy only shows the current fade value.
				EditorSpeedFade = _speedFade;
			}
			
			// WaitForSeconds uses scaled game time; a Frequency of .02 gives about 50 ticks per
			// second.
			yield return new WaitForSeconds(Frequency);
		}
	}
	
	/// <summary>
	/// This is +1 or -1 and is multiplied into the sprite's X scale to mirror it.
	/// </summary>
	private float _lastFlip = 1;
	/// <summary>
	/// Once the loop sets these locks to true, this class never sets them back to false.
	/// </summary>
	public bool PosLocked, RotLocked, SclLocked;
	public bool UseRigidBody;
	public float EditorSpeedFade;
}
