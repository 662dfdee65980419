/*
 * Drives one coloured monkey that the player drags by touch to draw its tail, and also plays its
 * body and face animations. Awake moves it inward on tall screens, wires up the child Tail and
 * TailTip, and disables the script so LateUpdate does nothing until EnableMonkey. Each LateUpdate
 * reads the first touch through UpdateInputData and tells the tail whether it is being dragged.
 * When exactly two monkeys are active in MonkeysManager, LateUpdate links this monkey to the other
 * so they share a mixed colour; Reset undoes that link and also resets the colour, input state and
 * ink. ChangeMotionState plays animations and sounds, and it uses Invoke of AutoLoop to chain
 * random idle loops picked by GetRandomLoopState.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

public class Monkey : MonoBehaviour
{
	// AnimationState Tags
	public const string	MONKEYDAMAGE	= "MONKEY-DAMAGE";
	/// <summary>
	/// Each tag is both a state passed to ChangeMotionState and the clip name that state plays on
	/// MonkeyAnimations; GetRandomLoopState builds the loop tags by appending 1 to 3 to
	/// "MONKEY-LOOP-".
	/// </summary>
	public const string	MONKEYFAILED		= "MONKEY-FAILED";
	public const string	MONKEYSUCCESS	= "MONKEY-SUCCESS";
	public const string	MONKEYLOOP1		= "MONKEY-LOOP-1";
	public const string	MONKEYLOOP2		= "MONKEY-LOOP-2";
	public const string	MONKEYLOOP3		= "MONKEY-LOOP-3";
	public const string	MONKEYTOUCH		= "MONKEY-TOUCH";
	public const string	MONKEYSTOPPED	= "MONKEY-STOPPED";
	// End AnimationState Tags
	
	public readonly static float STANDARDSCREENRATIO	= 1.33333334f;
	public readonly static string TAG					= "Monkey";
	/// <summary>
	/// Ink given to the tail in Awake, Reset and ResetInkAmount.
	/// </summary>
	public readonly static int INKAMOUNT				= 2000;
	
	public int ColorId;
	
	public LineRenderer		TailLineRenderer;
	public Monkey			OtherMonkeyScript;
	
	public Animation			MonkeyAnimations;
	public exSpriteAnimation	MonkeyFaceAnimations;
	
	public Vector3 			TailStartPosition;
	public Tail				TailScript;
	public TailTip			TailTipScript;
	
	private exSprite 		_sprite;
	private exAtlas 		_lowPerformanceAtlas;
	/// <summary>
	/// Last state accepted by ChangeMotionState, which ignores a request for the same state again.
	/// </summary>
	private string 			_activeMotionState;
	
	private Camera			_cam;
	private GameObject		_fakeTail;

	/// <summary>
	/// Set from the touch phase each frame while the press is on this monkey: true on frames where
	/// the touch moved. LateUpdate passes it to the tail and needs it to start colour mixing.
	/// </summary>
	private bool			_userIsMovingTheTail;
	private bool			_userIsInteracting;
	private bool			_buttonHit;
	private bool 			_movementCountBlock;
	/// <summary>
	/// Set by a bad item; while set, UpdateInputData drops touches until the tail is idle, and only
	/// that idle check or Reset(true) clears it.
	/// </summary>
	private bool			_badItemCollectedReaction;
	
	private Ray 			_ray;
	
	private int				_inkAmount;
	
	private Vector3			_pos;
	private Vector3			_outPos;
	
	private TouchPhase		_touchPhase		= TouchPhase.Ended;

	private Vector3			_inputPosition 		= Vector3.zero;
	private Vector3			_lastInputPosition	= Vector3.zero;

	/// <summary>
	/// -1 means no mix colour; Reset puts it back to -1.
	/// </summary>
	private int				_mixColorId		= -1;
	private int				_lastMixColorId	= -1;
	
	private bool			_mixEnabled;
	
	/// <summary>
	/// The setter copies the value to the tail, its input data and that data's speed data, so all
	/// four hold the same id.
	/// </summary>
	public int MixColorId
	{
		get
		{
			return _mixColorId;
		}
		set
		{
			_mixColorId 					= value;
			TailScript.MixColorId 			= value;
			TailScript.TailInputData.MixColorId = value;
			TailScript.TailInputData.TailSpeedData.MixColorId = value;
		}
	}
	
	
	/// <summary>
	/// Same four-way copy as MixColorId.
	/// </summary>
	public int LastMixColorId
	{
		get
		{
			return _lastMixColorId;
		}
		set
		{
			_lastMixColorId 				= value;
			TailScript.LastMixColorId 		= value;
			TailScript.TailInputData.LastMixColorId = value;
			TailScript.TailInputData.TailSpeedData.LastMixColorId = value;
		}
	}
	
	private GameObject 		otherMonkey;

	private float 			_motionCrossFadeTime = 0.5f;

	private int 			_maxLoops 		= 3;
	/// <summary>
	/// Loop tags already played in the current round; starts as nulls and GetRandomLoopState
	/// refills it with "none" at each wrap.
	/// </summary>
	private string[] 		_lastMonkeyLoops 	= new string[3];
	
	/// <summary>
	/// Next slot to fill in _lastMonkeyLoops.
	/// </summary>
	private int				_activeLoops;
	
	/// <summary>
	/// Makes the first RestoreFakeTail call do nothing.
	/// </summary>
	private bool 			_firstTailAnimation = true;

	void Awake ()
	{
		// STANDARDSCREENRATIO is height over width of a 4:3 screen. Example: 1136 by 640 gives
		// 1.775, so the excess 0.4417 times 150 moves the monkey about 66 units toward x = 0; at
		// 4:3 or wider nothing moves.
		float screenRatio	= (float)UnityEngine.Screen.height / UnityEngine.Screen.width;
		
		if(screenRatio > STANDARDSCREENRATIO)
		{
			Vector3 transformPosition 		= transform.position;
			
			if(transform.position.x > 0) 
			{
				transformPosition.x 		-= (screenRatio-STANDARDSCREENRATIO)*150;
			}
			else transformPosition.x	 	+= (screenRatio-STANDARDSCREENRATIO)*150;
			
			transform.position 				= transformPosition;
		}
		
		_pos								= transform.position;
		_outPos								= _pos;
		// Every axis is doubled, e.g. (120, -80, 0) becomes (240, -160, 0).
		_outPos.Scale(new Vector3(2,2,2));

		_fakeTail 						= transform.FindChild("FakeTail").gameObject;
													
		_cam						 	= GameObject.FindGameObjectWithTag(CameraType.ORTHOGRAPHIC).camera;
		
		TailScript						= gameObject.transform.Find("Tail").GetComponent<Tail>();
		TailScript.ColorId				= ColorId;
		
		TailTipScript					= TailScript.transform.Find("TailTip").GetComponent<TailTip>();

		// The chained assignment gives both the cached count and the tail 2000.
		_inkAmount						= TailScript.InkAmount = INKAMOUNT;

		// Read after the screen-ratio shift, so the tip's origin matches the moved monkey.
		TailTipScript.OriginalPosition	= transform.position;
		
		TailLineRenderer				= TailScript.gameObject.GetComponent<LineRenderer>();
		
		// Init runs only after the tail has its ColorId and ink.
		TailScript.Init();
		
		// TransitionIn and ChangeMotionState can still be called while the script is disabled.
		enabled							= false;
	}
	
	
	void Start()
	{
		// Low-performance mode drops the animated body object and draws the monkey and the fake
		// tail from atlas sprites looked up by the GameObject name and by that name plus "Tail";
		// with MonkeyAnimations null, each later use checks it first.
		if(Global.LOW_PERFORMANCE)
		{
			DestroyImmediate((MonkeyAnimations.gameObject));
			MonkeyAnimations								= null;
			MonkeyFaceAnimations							= null;
			
			_lowPerformanceAtlas 							= Resources.Load("Atlas/LowPerformance/Monkeys/LowPerformanceMonkeysAtlas", typeof(exAtlas)) as exAtlas;
			
			_sprite 										= gameObject.GetComponent<exSprite>();
			_sprite.renderCamera 							= _cam;
			_sprite.SetSprite(_lowPerformanceAtlas, _lowPerformanceAtlas.GetIndexByName(name), false);
			
			exSprite fakeTailSprite 						= _fakeTail.GetComponent<exSprite>();
			fakeTailSprite.SetSprite(_lowPerformanceAtlas, _lowPerformanceAtlas.GetIndexByName(name+"Tail"), false);
			fakeTailSprite.Commit();
			
			MonkeyFaceAnimations 							= transform.FindChild("MonkeyFace").GetComponent<exSpriteAnimation>();
		}
		else
		{
			// Full mode instead removes the sprite and mesh components and the MonkeyFace child.
			if(gameObject.GetComponent<exSprite>())
			{
				DestroyImmediate(gameObject.GetComponent<exSprite>());
			}
			
			if(gameObject.GetComponent<MeshRenderer>())
			{
				DestroyImmediate(gameObject.GetComponent<MeshRenderer>());
			}
			
			if(gameObject.GetComponent<MeshFilter>())
			{
				DestroyImmediate(gameObject.GetComponent<MeshFilter>());
			}
			
			if(transform.FindChild("MonkeyFace"))
			{
				DestroyImmediate(transform.FindChild("MonkeyFace").gameObject);
			}
		}
		
				
		// Reset sets this palette colour again after a mix.
		TailLineRenderer.renderer.material.SetColor("_Color",Colors.Instance.GetMonkeyColors()[ColorId]);
	}
	
	
	public void TransitionIn()
	{
		MonkeyFaceAnimations.Stop();
		
		// Plays a random loop now, and that loop schedules the next one.
		StartAutoLoop(true, 0);
		
		FakeTailAnimationStart();
	}
	
	public void TransitionOut()
	{
		// Stops the pending AutoLoop chain.
		CancelInvoke("AutoLoop");
		
		if(MonkeyAnimations) MonkeyAnimations.Rewind();
		if(MonkeyFaceAnimations) MonkeyFaceAnimations.Pause();
	}
	
	
	public void DisableMonkey()
	{
		CancelInvoke("AutoLoop");
		enabled = false;
	}
	
	
	
	public void EnableMonkey()
	{
		collider.enabled	= true;
		
		enabled 			= true;
		
		// Reset(true) also resets the tail and clears the bad-item reaction.
		Reset(true);
	}
	
	
	public void Setup(LevelData levelData)
	{
		
	}
	
	
	
	
	void LateUpdate()
	{
		if(TimeManager.IsPaused) return;
		
		UpdateInputData();
		
		TailScript.UserIsInteracting = _userIsMovingTheTail;
		
		// While dragging, the fake tail is hidden; otherwise this monkey is removed from the
		// manager's active list every frame.
		if(_userIsMovingTheTail)
		{
			_fakeTail.SetActive(false);
		}
		else MonkeysManager.Instance.RemoveActiveMonkey(ColorId);
		
		_inkAmount						= TailScript.RemainingInk;
		
		
		// Mixing needs this monkey to be dragging while more than one is active, and only the case
		// of exactly two is handled.
		if(MonkeysManager.Instance.ActiveMonkeysAmount>1 && _userIsMovingTheTail)
		{
			if(MonkeysManager.Instance.ActiveMonkeysAmount==2)
			{
				// Index 0 is treated as the monkey already drawing and index 1 as the one that
				// joined; each of the two runs one branch below.
				int alreadyActiveColorId		= MonkeysManager.Instance.ActiveMonkeys[0];
				
				int currentColorId				= MonkeysManager.Instance.ActiveMonkeys[1];
				
				if(currentColorId==ColorId)
				{
					// A MixColorNodeIndex of -1 means no mix yet. The joining monkey then computes
					// the mix id and colour, holds off its movement counter, starts its own mix at
					// node 1 and the other's at node 0, links both scripts, and records the
					// other's colour and the mix id with the manager.
					if(TailScript.MixColorNodeIndex == -1)
					{
						TailScript.TailInputData.allowMovementCounter	= false;
						
						MonkeysManager.Instance.hasMixedColors			= true;
						
						TailScript.SetFirstMixColorsNodeIndex(1);

						MixColorId										= Colors.Instance.ColorIdFrom(alreadyActiveColorId, currentColorId);

						Color mergedColor 								= Colors.Instance.MixFrom(alreadyActiveColorId, currentColorId);

						TailLineRenderer.renderer.material.SetColor("_Color", mergedColor);
						TailTipScript.SetTailTipSprite(MixColorId);
						
						otherMonkey										= MonkeysManager.Instance.GetMonkey(alreadyActiveColorId);
						OtherMonkeyScript 								= otherMonkey.GetComponent<Monkey>();
						
						OtherMonkeyScript.MixColorId					= MixColorId;
						
						OtherMonkeyScript.OtherMonkeyScript				= this;
						
						OtherMonkeyScript.TailScript.SetFirstMixColorsNodeIndex(0);
						
						MonkeysManager.Instance.ActiveMixColors.Add(OtherMonkeyScript.ColorId);
						MonkeysManager.Instance.ActiveMixColors.Add(MixColorId);
						
						MonkeysManager.Instance.AddToMegaChainColorIds(OtherMonkeyScript.ColorId, MixColorId);
					}
				}
				else if(alreadyActiveColorId==ColorId && TailScript.MixColorNodeIndex!=-1 && TailScript.TailInputData.primaryTailIsMixed==false)
				{
					// The earlier monkey reacts once its own tail has a mix node index, and
					// primaryTailIsMixed keeps this from repeating. It allows the movement counter
					// again and blocks item pickups and new colliders on its tail.
					MonkeysManager.Instance.hasMixedColors			= true;
					
					TailScript.TailInputData.primaryTailIsMixed		= true;
					
					TailScript.TailInputData.allowMovementCounter	= true;
					
					TailScript.ItemCollectionBlocked				= true;
					
					if(TailScript.UseColliders)
					{	
						TailScript.TailColliders.AllowAddColliders	= false;
					}
				}
			}			
		}
		else if(TailScript.IsIddle && _userIsMovingTheTail == false && _fakeTail.activeSelf == false)
		{
			// Reached when not mixing, with an idle tail and a hidden fake tail; Reset brings the
			// fake tail back, which ends this condition.
			Reset();
		}
	}
	
	
	
	
	
	
	void UpdateInputData()
	{	
		if(MonkeysManager.Instance == null) return;
		
		// With two or more monkeys active, a monkey outside that list ignores touches and drops
		// any press.
		if(MonkeysManager.Instance.ActiveMonkeysAmount > 1 && MonkeysManager.Instance.IsMonkeysActive(ColorId) == false)
		{
			_userIsInteracting 		= false;
			_buttonHit				= false;
			
			_userIsMovingTheTail	= false;
			
			return;
		}
		
		
		if(_badItemCollectedReaction)
		{
			if(TailScript.IsIddle) _badItemCollectedReaction	= false;
			else _userIsInteracting 							= false;
		}
		else if(Input.touchCount > 0)
		{
			// Only the first touch is read; Began, Moved and Stationary count as interacting.
			_touchPhase 				= Input.GetTouch(0).phase;
			
			_userIsInteracting 			= (_touchPhase != TouchPhase.Canceled) && (_touchPhase != TouchPhase.Ended);
			
			_inputPosition 				= Input.GetTouch(0).position;
		}
		else _userIsInteracting			= false;
		
		if(_userIsInteracting)
		{
			_ray						= _cam.ScreenPointToRay(_inputPosition);
			
			RaycastHit	hit;

			// The ray is tested against this monkey's collider only, so hit.collider stays null on
			// a miss.
			collider.Raycast(_ray, out hit, Global.OrthographicCamera.far);
						
			// A press counts only while the tail is idle.
			_buttonHit 					= hit.collider && hit.collider.gameObject == gameObject && TailScript.IsIddle;
		}
		else if(_buttonHit || _userIsMovingTheTail)
		{
			// The touch has just ended after a press or a drag, so the flags clear, the movement
			// counter is released and the zero sentinel returns.
			_buttonHit					= false;
			
			_userIsMovingTheTail		= false;
			
			MovementCounter.Instance.Release();
			
			_lastInputPosition			= Vector3.zero;
			
			return;
		}
		
		if(_buttonHit)
		{
			MonkeysManager.Instance.AddActiveMonkey(ColorId);
			
			// A zero last position marks the first frame of a press, which is handled as Ended so
			// the touch animation plays. Example: frame 1 at (200, 300) plays it; frame 2 at (210,
			// 300) is Moved and starts dragging; frame 3 still at (210, 300) is Stationary and
			// stops it.
			if(_lastInputPosition == Vector3.zero)
			{
				_touchPhase 			= TouchPhase.Ended;
			}
			else _touchPhase 			= (_inputPosition!=_lastInputPosition)?TouchPhase.Moved:TouchPhase.Stationary;
			
			if(_touchPhase == TouchPhase.Ended)
			{
				ChangeMotionState(MONKEYTOUCH);
			}
			
			_userIsMovingTheTail		= _touchPhase == TouchPhase.Moved;	
			
			_lastInputPosition			= _inputPosition;
		}
		
	}
	
	public void InkRefil(int amount)
	{
		if(TailScript)
		{
			// _inkAmount catches up on the next LateUpdate from RemainingInk.
			TailScript.InkAmount		+= amount;						
		}
	}

	public void NotifyGoodItemCollected()
	{
	}
	
	
	
	public void NotifyBadItemCollected()
	{
		// This guard stops linked monkeys from notifying each other endlessly, because the other
		// one calls back here and returns.
		if(_badItemCollectedReaction) return;
		
		_badItemCollectedReaction						= true;
		
		if(OtherMonkeyScript)
		{
			// Runs before Reset below, which clears OtherMonkeyScript.
			OtherMonkeyScript.NotifyBadItemCollected();
		}
		
		ChangeMotionState(MONKEYDAMAGE);
		
		// Keeps the tail as it is and leaves the fake tail hidden; the bad-item flag stays set, so
		// input waits for an idle tail.
		Reset(false, false);
		
		TailScript.NotifyBadItemCollected();
	}
	
	

	public void NotifyNeutralItemCollected()
	{
		// Passed on only when the linked monkey's tail is FirstMonkeyInColorMix.
		if(OtherMonkeyScript && OtherMonkeyScript.TailScript.FirstMonkeyInColorMix)
		{
			OtherMonkeyScript.NotifyNeutralItemCollected();
		}
		
		TailScript.NotifyNeutralItemCollected();
	}
	
	
	
	public bool BadItemCollected
	{
		get { return _badItemCollectedReaction; }
	}
	
	public int InkAmount
	{
		get { return _inkAmount; }
	}
	
	
	/// <summary>
	/// resetTail also resets the tail and clears the bad-item flag; showFakeTail set to false
	/// leaves the fake tail alone.
	/// </summary>
	public void Reset(bool resetTail = false, bool showFakeTail = true)
	{
		// The property spreads -1 to the tail and both data objects.
		MixColorId 												= -1;
		
		TailScript.TailInputData.LastMixColorId					= 
 		TailScript.TailInputData.TailSpeedData.LastMixColorId	= -1;
		
		if(TailScript.UseColliders)
		{
			TailScript.TailColliders.AllowAddColliders				= true;
			TailScript.TailColliders.Reset();
		}
		
		OtherMonkeyScript										= null;
		
		TailLineRenderer.renderer.material.SetColor("_Color",Colors.Instance.GetMonkeyColors()[ColorId]);
		TailTipScript.SetTailTipSprite(ColorId);
		
		_lastInputPosition 										= Vector3.zero;
		_userIsInteracting 										= false;
		_buttonHit						 						= false;
		_userIsMovingTheTail 									= false;
		
		TailScript.TailInputData.primaryTailIsMixed				= false;
		
		MovementCounter.Instance.Release();
		
		_touchPhase 											= TouchPhase.Ended;
		
		ResetInkAmount();
		
		// Once off the active list, this monkey no longer counts for mixing or for the input
		// checks of the others.
		MonkeysManager.Instance.RemoveActiveMonkey(ColorId);
		
		if(showFakeTail) RestoreFakeTail();
		
		if(resetTail) 
		{
			_badItemCollectedReaction							= false;
			TailScript.Reset();
		}
		
		_mixEnabled					= false;
	}
	
	
	
	private void RestoreFakeTail()
	{
		// Skips only the first call.
		if(_firstTailAnimation) 
		{
			_firstTailAnimation 	= false;
			return;
		}
		
		// Kills any tween still running on the fake tail so it cannot fight the new one.
		HOTween.Kill(_fakeTail.transform);
		
		// ColorId 0 to 3 each get a start angle; any other id starts from the current rotation.
		if(ColorId == 0) _fakeTail.transform.localRotation = Quaternion.Euler(new Vector3(0,0,90));
		else if(ColorId == 1) _fakeTail.transform.localRotation = Quaternion.Euler(new Vector3(0,0,300));
		else if(ColorId == 2) _fakeTail.transform.localRotation = Quaternion.Euler(new Vector3(0,0,45));
		else if(ColorId == 3) _fakeTail.transform.localRotation = Quaternion.Euler(new Vector3(0,0,45));

		_fakeTail.SetActive(true);
		
		TweenParms	parms 		= new TweenParms();
		// Swings back to zero over 0.5 s with an EaseOutBack overshoot, then starts the idle clip.
		parms.Prop("localRotation", new Vector3(0,0,0)).Ease(EaseType.EaseOutBack).OnComplete(FakeTailAnimationStart);
		
		HOTween.To(_fakeTail.transform, 0.5f, parms);
	}
	
	
	private void FakeTailAnimationStart()
	{
		if(_fakeTail.animation) 
		{
			// PingPong plays the clip forward and back without end; the cross-fade takes 1 s.
			_fakeTail.animation.wrapMode = WrapMode.PingPong;
			_fakeTail.animation.CrossFade("FakeTail", 1);
		}
	}
	
	
	public void ResetInkAmount()
	{
		if(TailScript)
		{
			TailScript.InkAmount = INKAMOUNT;
		}
	}
	
	
	public void ChangeMotionState(string motionState)
	{
		// Nothing changes once the level is failed or complete.
		if(ItemsManager.Instance.LevelFailed || ItemsManager.Instance.LevelIsComplete || _activeMotionState == motionState) return;
		
		_activeMotionState 	= motionState;
	
		// At most one AutoLoop stays pending; each state that wants one schedules it again below.
		CancelInvoke("AutoLoop");
		
		// The stopped state freezes a random face frame and schedules no further loop.
		if(motionState == MONKEYSTOPPED)
		{
			if(MonkeyAnimations) MonkeyAnimations.Rewind();
			
			// Random.Range with ints excludes the top value, so with 5 frame infos this passes 2
			// to 5.
			MonkeyFaceAnimations.Play("Loop", UnityEngine.Random.Range(1, MonkeyFaceAnimations.animations[0].frameInfos.Count)+1);
			MonkeyFaceAnimations.Stop();
					
			return;
		}
		
		switch(motionState)
		{
			case MONKEYDAMAGE:
				if(MonkeyAnimations)
				{
					MonkeyAnimations.wrapMode 					= WrapMode.Clamp;
					MonkeyAnimations.CrossFade(motionState, _motionCrossFadeTime);
					// With a body, AutoLoop is scheduled twice; the first to run calls
					// CancelInvoke and drops the other. The delay is the clip length, or 3 s
					// without a clip.
					StartAutoLoop(false, MonkeyAnimations.clip?MonkeyAnimations.clip.length : 3);
				}

				// Range(1,5) picks one of four sounds.
				Global.SoundFxAudioManager.PlayAudio("MonkeyDamage"+UnityEngine.Random.Range(1,5).ToString(),false, 0.7f, 0);
				MonkeyFaceAnimations.Play("Failed");
				StartAutoLoop(false,  MonkeyAnimations ? ( MonkeyAnimations.clip ? MonkeyAnimations.clip.length : 3) : 3);
				break;

			case MONKEYSUCCESS:
				if(MonkeyAnimations)
				{
					MonkeyAnimations.wrapMode 					= WrapMode.Clamp;
					MonkeyAnimations.Play(motionState);
				}
				
				// Success schedules no loop, so the monkey stays on it.
				MonkeyFaceAnimations.Play("Success");
				break;

			case MONKEYFAILED:
				if(MonkeyAnimations)
				{
					MonkeyAnimations.wrapMode 					= WrapMode.Clamp;
					MonkeyAnimations.Play(motionState);
				}
				
				MonkeyFaceAnimations.Play("Failed");
				// This asks for MONKEYDAMAGE, which is a different state. Unless the level is over
				// or a bad-item reaction is already running, the monkey moves on to damage and
				// resets.
				NotifyBadItemCollected();
				break;

			case MONKEYLOOP1:
				if(MonkeyAnimations) 
				{
					MonkeyAnimations.wrapMode 					= WrapMode.Clamp;
					MonkeyAnimations.CrossFade(motionState, _motionCrossFadeTime);
				}
				
				MonkeyFaceAnimations.Play("Loop", UnityEngine.Random.Range(1, MonkeyFaceAnimations.animations[0].frameInfos.Count)+1);
				Global.SoundFxAudioManager.PlayOneShotAudio("MonkeyIddle"+UnityEngine.Random.Range(1,5).ToString(),transform.localPosition, 0.3f, false, 1);
				// Float Range includes both ends, so the next loop comes 6 to 10 s later.
				StartAutoLoop(false, UnityEngine.Random.Range(6.0f, 10.0f));
				break;

			case MONKEYLOOP2:
				if(MonkeyAnimations) 
				{
					MonkeyAnimations.wrapMode 					= WrapMode.Clamp;
					MonkeyAnimations.CrossFade(motionState, _motionCrossFadeTime);
				}
				
				Global.SoundFxAudioManager.PlayOneShotAudio("MonkeyIddle"+UnityEngine.Random.Range(1,5).ToString(),transform.localPosition, 0.3f, false, 1);
				MonkeyFaceAnimations.Play("Loop", UnityEngine.Random.Range(1, MonkeyFaceAnimations.animations[0].frameInfos.Count)+1);
				StartAutoLoop(false, UnityEngine.Random.Range(6.0f, 10.0f));
				break;

			case MONKEYLOOP3:
				if(MonkeyAnimations)
				{
					MonkeyAnimations.wrapMode 					= WrapMode.Clamp;
					MonkeyAnimations.CrossFade(motionState, _motionCrossFadeTime);
				}
				
				Global.SoundFxAudioManager.PlayOneShotAudio("MonkeyIddle"+UnityEngine.Random.Range(1,5).ToString(),transform.localPosition, 0.3f, false, 1);
				MonkeyFaceAnimations.Play("Loop", UnityEngine.Random.Range(1, MonkeyFaceAnimations.animations[0].frameInfos.Count)+1);
				StartAutoLoop(false, UnityEngine.Random.Range(6.0f, 10.0f));
				break;

			case MONKEYTOUCH:
				if(MonkeyAnimations)
				{
					MonkeyAnimations.wrapMode 					= WrapMode.Clamp;
					MonkeyAnimations.Play(motionState);
				}
				
				Global.SoundFxAudioManager.PlayOneShotAudio("MonkeyTouch"+UnityEngine.Random.Range(1,4).ToString(),transform.localPosition, 0.4f, false, 1);
				// Range(1,3) gives Touch1 or Touch2; the sound is one of three.
				MonkeyFaceAnimations.Play("Touch"+UnityEngine.Random.Range(1,3).ToString());
				
				// Returns to an idle loop 0.4 s after the touch.
				StartAutoLoop(false, 0.4f);
				break;
		}
	}
	
	
	
	private void StartAutoLoop(bool playNow, float delay)
	{
		// Scheduled by name so that CancelInvoke("AutoLoop") can cancel it.
		if(playNow) AutoLoop();
		else Invoke("AutoLoop", delay);
	}
	
	
	private void AutoLoop()
	{
		ChangeMotionState(GetRandomLoopState());
	}
	
	
	private string GetRandomLoopState()
	{
		// Yields 1, 2 or 3.
		int randomIndex = UnityEngine.Random.Range(1, _maxLoops+1); 
		
		string loopState = "MONKEY-LOOP-"+randomIndex.ToString();
		
		// Loops played in the current round are skipped. It retries up to 1000 times; if every try
		// repeats, loopState stays a repeat.
		if(Tools.IndexOf(_lastMonkeyLoops, loopState) == -1)
		{
			_lastMonkeyLoops[_activeLoops]	= loopState;
		}
		else
		{
			for(int i = 0; i< 1000; i++)
			{
				int retryIndex = UnityEngine.Random.Range(1, _maxLoops+1); 
				
	    		string retryLoopState = "MONKEY-LOOP-"+retryIndex.ToString();
				
				if(Tools.IndexOf(_lastMonkeyLoops, retryLoopState) == -1)
				{
					loopState			= _lastMonkeyLoops[_activeLoops] = retryLoopState;
					
					break;
				}
			}		
		}
	
		// The slot advances even when all retries repeat. Trace: LOOP-2, LOOP-1, LOOP-3 fill slots
		// 0 to 2, and the count hits 3 and wraps to 0. The history becomes LOOP-3, none, none, and
		// the next pick goes in slot 1, so a round's last loop is never first in the next.
		_activeLoops++;
	
		_activeLoops					= _activeLoops > _maxLoops-1?0:_activeLoops;
		
		if(_activeLoops == 0)
		{
			for(int i=0;i<_maxLoops;i++) _lastMonkeyLoops[i] = "none";
			
			_lastMonkeyLoops[0]	= loopState;
			
			_activeLoops				= 1;
		}
		
		return loopState;
	}
	
	
	
	
	public void EnableMix()
	{
		Debug.Log(name + " MIX ENABLED");
		
		// Reset clears this flag again.
		_mixEnabled = true;
	}
}
