/*
 * Runs one collectable fruit, from a delayed pop-in to being grabbed by a monkey tail, dragged to
 * the tail origin and scored, or destroyed as a wrong pick. Init configures the sprite and
 * Oscillator and schedules TransitionIn, which tweens the item into view; its completion enables
 * the collider and reports readiness to ItemsManager. NotifyCollision picks right or wrong for
 * Collect, and LateUpdate then pulls a grabbed item along the tail until it is close enough to
 * score. Paint recolours the item and, for temporary paint, the ApplyPaint coroutine reverts it
 * later. Each step reports counts to ItemsManager through GrabItem, CollectItem and UpdateItem.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class AbstractGoodItem:AbstractItem {
	
	public static readonly float NUT_SIZE = 50f;
	public static readonly float COLLECTIONRADIUS = 40f;
	
	public ParticleSystem particleSystem;
	
	/// <summary>
	/// Squared form of COLLECTIONRADIUS (40 * 40 = 1600), so LateUpdate can compare against
	/// sqrMagnitude without a square root.
	/// </summary>
	private float _sqrCollectionRadius;
	/// <summary>
	/// Target local rotation, with a random z between 0 and 180, that the item eases toward while
	/// it follows a tail.
	/// </summary>
	private Vector3 _locRot;
	private Vector3 _tailTip;
	private Vector3 _tailOrigin;
	/// <summary>
	/// Set by Paint and cleared when ApplyPaint starts; while set, further non-forced Paint calls
	/// are ignored.
	/// </summary>
	private bool _paintPending;
	/// <summary>
	/// Holds the temp flag and tempSeconds for ApplyPaint, which is started by name and reads them
	/// from here.
	/// </summary>
	private object[] _paintArgs = new object[2];
	
	
	private void Awake() {
		
		if (particleSystem) {
			
			particleSystem.Stop();
		}
		
		_sqrCollectionRadius = COLLECTIONRADIUS * COLLECTIONRADIUS;
		
		ApplyCameraToEXSprite applyCameraToEXSprite = gameObject.AddComponent<ApplyCameraToEXSprite>();
		applyCameraToEXSprite.Recursive = true;
		applyCameraToEXSprite.Init();
		
		_cam = Global.OrthographicCamera;
		
		_sprite = gameObject.GetComponent<exSprite>();
		// Starts at zero scale and with its collider disabled, so the item is invisible and cannot
		// be hit until TransitionIn finishes.
		_sprite.scale = Vector3.zero;
		
		transform.localScale = Vector3.one;
		
		gameObject.layer = Global.ITEMS_LAYER;
		
		gameObject.collider.enabled = false;
		
		OnAwake();
	}
	
	protected virtual void OnAwake() {
		
	}
	
	public override void Init(ItemData itemData) {
		
		_locRot = new Vector3(0f, 0f, Random.Range(0f, 180f));
		_itemData = itemData.Clone();
		
		gameObject.collider.enabled = false;
		
		// The rigidbody is kept asleep and kinematic until OnTransitionInComplete wakes it.
		Rigidbody rigidbody = gameObject.GetComponent<Rigidbody>();
		
		if (rigidbody == null) {
			
			rigidbody = gameObject.AddComponent<Rigidbody>();
		}
		
		rigidbody.Sleep();
		rigidbody.isKinematic = true;
		rigidbody.useGravity = false;
		
		gameObject.name = _itemData.Category + "_" + _itemData.Type + "_" + _itemData.SubType + "_" + _itemData.Index;
		
		transform.parent = LevelContainer.Instance.transform;
		
		_sprite.renderCamera = _cam;
		
		// Plain nuts are forced to a NUT_SIZE square; chameleon sprites keep the size their atlas
		// gives them.
		if (!itemData.IsChameleon) {
			_sprite.SetSprite(ItemsManager.Instance.nutsAtlas, ItemsManager.Instance.nutsAtlas.GetIndexByName(_itemData.SubType), false);
			_sprite.customSize = true;
			_sprite.width = NUT_SIZE;
			_sprite.height = NUT_SIZE;
		}
		else {
			
			_sprite.SetSprite(ItemsManager.Instance.chameleonAtlas, ItemsManager.Instance.chameleonAtlas.GetIndexByName(_itemData.SubType + "Chameleon"), false);
		}
		
		_oscillator = gameObject.GetComponent<Oscillator>();
		
		if (!_oscillator) {
			_oscillator = gameObject.AddComponent<Oscillator>();
		}
		
		_oscillator.DelayX = _itemData.OscDelayX;
		_oscillator.DelayY = _itemData.OscDelayY;
		_oscillator.DelayRot = _itemData.OscDelayRot;
		_oscillator.PosOscillationX = _itemData.OscX;
		_oscillator.PosOscillationY = _itemData.OscY;
		// Chameleon items never oscillate in rotation.
		_oscillator.RotationOscillation = _itemData.IsChameleon ? 0f : _itemData.OscRot;
		_oscillator.ScaleOscillationX = _itemData.OscSclX;
		_oscillator.ScaleOscillationY = _itemData.OscSclY;
		_oscillator.SettedPosition = _oscillator.OriginalPosition = _itemData.Pos;
		_oscillator.SettedPosition.Scale(new Vector3(2f, 2f, 1f));
		if (_oscillator.UseRigidBody) {
			rigidbody.MovePosition(_oscillator.SettedPosition);
		}
		else {
			transform.position = _oscillator.SettedPosition;
		}
		// Scale and position/scale oscillation speeds start at zero and are tweened to their real
		// values in TransitionIn; only the rotation speed is set directly.
		_oscillator.SettedScale = Vector3.zero;
		_oscillator.OriginalScale = _itemData.Scl;
		_oscillator.SettedRotation = _oscillator.OriginalRotation = _itemData.Rot;
		
		_oscillator.SpeedRadiansPX = 0f;
		_oscillator.SpeedRadiansPY = 0f;
		_oscillator.SpeedRadiansR = _itemData.OscSpeedR;
		_oscillator.SpeedRadiansSX = 0f;
		_oscillator.SpeedRadiansSY = 0f;
		
		_oscillator.UseExSpriteScaleOptimization = true;
		
		// Delay is set per item by ItemsManager (index / item count), so items appear one after
		// another.
		Invoke("TransitionIn", _itemData.Delay);
	}
	
	protected virtual void TransitionIn() {
		
		_oscillator.StartOscillator();
		
		// Collider radius is half the scaled sprite width, e.g. 50 * 1.2 = 60 gives a radius of
		// 30.
		float colliderSize = Sprite.width * Data.Scl.x;
		
		(collider as SphereCollider).radius = (colliderSize * 0.5f);
		
		TweenParms parms = new TweenParms();
		parms.Prop("SettedPosition", _itemData.Pos);
		parms.Prop("SettedScale", _itemData.Scl);
		parms.Prop("SpeedRadiansPX", _itemData.OscSpeedPX);
		parms.Prop("SpeedRadiansPY", _itemData.OscSpeedPY);
		parms.Prop("SpeedRadiansSX", _itemData.OscSpeedSX);
		parms.Prop("SpeedRadiansSY", _itemData.OscSpeedSY);
		
		parms.Ease(EaseType.EaseOutBack);
		parms.OnComplete(OnTransitionInComplete);
		
		// Tweens the oscillator's own fields over 0.8 s; NotifyCollision kills this tween if the
		// item is hit while still appearing.
		HOTween.To(_oscillator, 0.8f, parms);
	}
	
	protected virtual void OnTransitionInComplete() {
		
		if (!Osc.UseExSpriteScaleOptimization) {
			
			transform.localScale = _itemData.Scl;
		}
		
		_itemData.IsReady = true;
		
		gameObject.collider.enabled = true;
		rigidbody.WakeUp();

		// ItemsManager counts these calls and releases the monkeys once every item has reported.
		ItemsManager.Instance.NotifyItemReady();
		
		if (!_itemData.IsChameleon && _itemData.SubType == "White") {
			
			particleSystem.Play();
		}
		
		// On low-performance devices, items with no position oscillation stop their oscillator
		// once they are in place.
		if (Global.LOW_PERFORMANCE && Mathf.Approximately(_itemData.OscSpeedPX, 0f) && Mathf.Approximately(_itemData.OscSpeedPY, 0f)) {
			
			_oscillator.StopOscillator();
		}
	}
	
	private void LateUpdate() {
		
		if (_itemData == null) {
			
			return;
		}
		
		// Items that are still appearing, already dead or dropped are not moved.
		if (!_itemData.IsReady || _itemData.IsDead || _itemData.IsDropped) {
			
			return;
		}
		
		if (!_itemData.IsCollected || _itemData.IsGrabbed) {
			
			if (_collectorTail != null) {
				
				// Each frame the item turns 10% and moves 80% of the remaining way toward the tail
				// tip, with z fixed at 15 for both the tip and the origin.
				transform.localEulerAngles = Vector3.Lerp(transform.localEulerAngles, _locRot, 0.1f);
				_tailTip = _collectorTail.TailTipPosition;
				_tailOrigin = _collectorTail.TailInputData.ZeroWorldPosition;
				
				_tailTip.y -= GamePlayController.Instance.transform.position.y;
				_tailTip.z = _tailOrigin.z = 15f;
				
				transform.position = Vector3.Lerp(transform.position, _tailTip, 0.8f);
				
				// Scoring needs both a tail no longer than 40 and the item within 40 units of the
				// tail origin (squared distance at most 1600).
				if (_collectorTail.TailInputData.ActualTailLength <= COLLECTIONRADIUS) {
					
					if ((transform.position - _tailOrigin).sqrMagnitude <= _sqrCollectionRadius) {
						
						transform.position = _tailTip;
						
						_itemData.IsCollected = true;
						Monkey monkey = _collectorTail.transform.parent.gameObject.GetComponent<Monkey>();
						monkey.NotifyGoodItemCollected();
						
						// CollectItem runs while IsDead is still false, so it counts as a right
						// collection; setting IsDead first would make it count as wrong.
						ItemsManager.Instance.CollectItem(this);
						// Mixed colours score ten times the value, e.g. 1000 becomes 10000.
						ScoreManager.Instance.AddPoints(Colors.Instance.IsMixedColor(_itemData.ColorId) ? (_itemData.Value * 10) : (_itemData.Value));
						
						_collectorTail = null;
						
						_itemData.IsDead = true;
						
						CollectAnimation();
						DestroyItem();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Decides right or wrong for the hit: a dead tail always gives wrong; a matching colour is
	/// right unless a mix colour is active; a tail whose mix colour matches the item is right; any
	/// other colour is wrong.
	/// </summary>
	public void NotifyCollision(Tail tail, bool IsDead = false) {
		
		if (_itemData.IsDead) {
			
			return;
		}
		
		HOTween.Kill(_oscillator);
		
		_collectorTail = tail;
		_itemData.CollectorMonkeyColorId = tail.ColorId;
		
		if (IsDead) {
			
			Collect(false, tail.MixColorId != -1, true);
		}
		else {
			
			if (_itemData.ColorId == tail.ColorId) {
				
				if (tail.MixColorId != -1) {
					
					Collect(false, true);
				}
				else {
					
					Collect(true);
				}
			}
			else if (tail.MixColorId == _itemData.ColorId) {
				
				Collect(true, true);
			}
			else {
				
				Collect(false);
			}
		}
	}
	
	/// <summary>
	/// When the pick is right and the item is not yet grabbed, it becomes grabbed and follows the
	/// tail through LateUpdate. Otherwise it is marked collected, reported to CollectItem and
	/// destroyed, with an animation when animate is true. When collectedRight is false, IsDead is
	/// set before CollectItem runs, so it is counted as wrong.
	/// </summary>
	public void Collect(bool collectedRight, bool colorMixActive = false, bool animate = true) {
		
		if (_itemData.IsDead) {
			
			return;
		}
		
		
		// Stops any pending temporary-paint revert, so a collected item does not change colour
		// afterwards.
		StopCoroutine("ApplyPaint");
		
		OnCollect();
		
		_oscillator.StopOscillator();
		
		_itemData.IsDead = !collectedRight;
		
		gameObject.collider.enabled = false;
		
		if (!_itemData.IsDead && !_itemData.IsGrabbed) {
			
			_itemData.IsGrabbed = true;
			
			ItemsManager.Instance.GrabItem(this);
			
			if (animate) {
				
				GrabAnimation();
			}
		}
		else {
			
			if (_collectorTail) {

				// Blown-up items skip the splatter sound but still put the collecting monkey into
				// its damage state.
				if(!_itemData.IsBlowUp)
				{
					Global.SoundFxAudioManager.PlayOneShotAudio("Splatter", Vector3.zero, 0.1f, false);
				}
				
				MonkeysManager.Instance.GetMonkey(_collectorTail.ColorId).GetComponent<Monkey>().ChangeMotionState("MONKEY-DAMAGE");
			}
			
			_itemData.IsCollected = true;
			
			ItemsManager.Instance.CollectItem(this);
			
			if (animate) {
				
				DeadAnimation();
			}
			else {
				
				DestroyItem();
			}
		}
	}
	
	/// <summary>
	/// Changes the item's colour. Calls with the current colour, or while an earlier paint is
	/// pending, are ignored unless forcePaint is set. A non-temporary paint also becomes the colour
	/// that temporary paints revert to.
	/// </summary>
	public override void Paint(int colorId, bool temp, float tempSeconds, bool forcePaint, bool wasTempPaint) {
		
		if (wasTempPaint) {
			
			StopCoroutine("ApplyPaint");
		}
		
		if (colorId == _itemData.ColorId || _paintPending) {
			
			if (!forcePaint) {
				
				return;	
			}
		}
		
		_paintPending = true;
		
		// Moves one count in ItemsManager's per-colour totals from the old colour to the new one,
		// before ColorId changes.
		ItemsManager.Instance.UpdateItem(_itemData.ColorId, colorId);
		
		_itemData.ColorId = colorId;
		_itemData.SubType = ItemTypes.GOODTYPES[colorId];
		
		if (!temp) {
			
			_itemData.OriginalColorId = colorId;
		}
		
		_itemData.Value = _itemData.SubType == "White" ? 3000 : 1000;
		
		if (particleSystem) {
			
			if (_itemData.SubType == "White") {
				
				particleSystem.Play();
			}
			else {
				
				particleSystem.Stop();
			}
		}
			
		SplatterMotion(colorId);
		
		StopCoroutine("ApplyPaint");
		
		if (!Osc.Running) {
			
			Osc.StartOscillator(0.05f);
		}
		
		_paintArgs[0] = temp;
		_paintArgs[1] = tempSeconds;
		
		StartCoroutine("ApplyPaint");
		
		base.Paint(colorId, false, 5f, false, false);
	}
	
	/// <summary>
	/// Waits 0.2 s, then swaps the sprite to the nut atlas for the new SubType. For temporary paint
	/// it then waits tempSeconds, blinks five times over 3.5 s (1 + 1 + 0.5 + 0.5 + 0.5) and
	/// repaints to OriginalColorId with wasTempPaint set.
	/// </summary>
	private IEnumerator ApplyPaint() {
		
		_paintPending = false;
		
		yield return new WaitForSeconds(0.2f);
		
		_sprite.SetSprite(ItemsManager.Instance.nutsAtlas, ItemsManager.Instance.nutsAtlas.GetIndexByName(_itemData.SubType), false);
		_sprite.width = NUT_SIZE;
		_sprite.height = NUT_SIZE;
		_sprite.Commit();
		
		if ((bool)_paintArgs[0]) {
			
			yield return new WaitForSeconds((float)_paintArgs[1]);
			
			Osc.StopOscillator();
			
			Blink();
			
			yield return new WaitForSeconds(1f);
			
			Blink();
			
			yield return new WaitForSeconds(1f);
		
			Blink();
			
			yield return new WaitForSeconds(0.5f);
		
			Blink();
			
			yield return new WaitForSeconds(0.5f);
		
			Blink();
			
			yield return new WaitForSeconds(0.5f);
			
			Osc.StartOscillator(0.05f);
			
			Paint(_itemData.OriginalColorId, false, 0f, false, true);
		}
	}
	
	/// <summary>
	/// Tweens from a squashed scale back to Data.Scl, e.g. 1.2 gives a start of (1.4, 1.0).
	/// </summary>
	private void Blink() {
		
		float scaleA = Data.Scl.x + 0.2f;
		float scaleB = Data.Scl.y - 0.2f;
		
		Sprite.scale = Data.Scl;
		
		HOTween.From(Sprite, 1f, new TweenParms().Prop("scale", new Vector2(scaleA, scaleB)).Ease(EaseType.EaseOutElastic));
	}
	
	protected virtual void OnCollect() {
		
	}
	
	protected virtual void GrabAnimation() {
		
		LevelContainer.Instance.EmitParticlesAt(transform.position);
		// Random.Range with ints excludes the maximum, so the clip is Collect1 or Collect2. Pitch
		// rises with the grabbed share, e.g. 3 grabbed of 10 gives 1.6.
		Global.SoundFxAudioManager.PlayOneShotAudio(
			"Collect" + Random.Range(1,3), 
			Vector3.zero, 
			1.0f, 
			false,
			1.0f + (ItemsManager.Instance.GetPercentGrabbedRightPerInteraction() * 2.0f));
	}
	
	protected virtual void CollectAnimation() {
		
	}
	
	protected virtual void DeadAnimation() {
		
		SplatterMotion();
		TweenParms parms1 = new TweenParms();
		parms1.Prop("localRotation", new Vector3(0f, 0f, 45f));
		parms1.Ease(EaseType.EaseInSine);
		HOTween.To(transform, 0.4f, parms1);
		
		// Earlier sprite tweens, such as Blink, are killed so they cannot fight the shrink to 30%
		// scale, which ends in DestroyItem.
		HOTween.Kill(_sprite);
		TweenParms parms = new TweenParms();
		Vector2 curScale = _sprite.scale;
		curScale.Scale(new Vector2(0.3f, 0.3f));
		parms.Prop("scale", curScale);
		parms.Ease(EaseType.EaseInBack);
		parms.OnComplete(DestroyItem);
		HOTween.To(_sprite, 0.4f, parms);
	}
	
	public virtual void DestroyItem() {
		
		StopCoroutine("ApplyPaint");
		
		_collectorTail = null;
		_itemData = null;
		_sprite = null;
		
		if (gameObject) {
			
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Sends engine-driven destruction through DestroyItem, so the paint coroutine stops and
	/// references are cleared there too.
	/// </summary>
	void OnDestroy() {
		
		DestroyItem();
	}
	
	/// <summary>
	/// A colorId of -1 means the item's current colour.
	/// </summary>
	private void SplatterMotion(int colorId = -1) {
		
		Vector3 pos = transform.position;
		
		ItemSplatter.Splat(pos, transform.localRotation, Colors.Instance.GetAllMonkeyColors()[colorId == -1 ? this.Data.ColorId : colorId]);
		
		Global.SoundFxAudioManager.PlayOneShotAudio("Splatter", pos, 0.2f, false);
	}
}
