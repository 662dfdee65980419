using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// A creature of the level. It grows in after a delay like the fruits and reports to ItemsManager
/// when ready. A tail of its own colour kills it, paying its value; a tail of another colour hurts
/// that monkey.
/// </summary>
public class AbstractNeutralItem : AbstractItem {

	private void Awake() {
		gameObject.layer = Global.ITEMS_LAYER;

		_cam = Global.OrthographicCamera;
		_sprite = gameObject.GetComponent<exSprite>();

		// The collider stays off until the entrance finishes, like a fruit's.
		gameObject.collider.enabled = false;

		OnAwake();
	}

	protected virtual void OnAwake() {
	}

	public override void Init(ItemData itemData) {
		_itemData = itemData.Clone();

		gameObject.collider.enabled = false;
		gameObject.name = _itemData.Category + "_" + _itemData.Type + "_" + _itemData.SubType + "_" + _itemData.Index;

		transform.parent = LevelContainer.Instance.transform;

		if (_sprite) {
			_sprite.renderCamera = _cam;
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
		_oscillator.RotationOscillation = _itemData.OscRot;
		_oscillator.ScaleOscillationX = _itemData.OscSclX;
		_oscillator.ScaleOscillationY = _itemData.OscSclY;
		_oscillator.SpeedRadiansPX = _itemData.OscSpeedPX;
		_oscillator.SpeedRadiansPY = _itemData.OscSpeedPY;
		_oscillator.SpeedRadiansR = _itemData.OscSpeedR;
		_oscillator.SpeedRadiansSX = _itemData.OscSpeedSX;
		_oscillator.SpeedRadiansSY = _itemData.OscSpeedSY;
		_oscillator.SettedPosition = _oscillator.OriginalPosition = _itemData.Pos;
		_oscillator.SettedRotation = _oscillator.OriginalRotation = _itemData.Rot;
		_oscillator.SettedScale = _oscillator.OriginalScale = _itemData.Scl;
		_oscillator.UseExSpriteScaleOptimization = false;

		transform.position = _itemData.Pos;
		// Starts invisible; TransitionIn grows it to the scale from its data.
		transform.localScale = Vector3.zero;

		Invoke("TransitionIn", _itemData.Delay);
	}

	protected virtual void TransitionIn() {
		HOTween.To(transform, 0.8f, new TweenParms().Prop("localScale", _itemData.Scl).Ease(EaseType.EaseOutBack).OnComplete(OnTransitionInComplete));
	}

	protected virtual void OnTransitionInComplete() {
		_itemData.IsReady = true;

		gameObject.collider.enabled = true;

		_oscillator.StartOscillator();

		// Each creature reports once, as the fruits do.
		ItemsManager.Instance.NotifyItemReady();
	}

	/// <summary>
	/// A tail reached the creature: its own colour, or its mixed colour, kills it; any other colour
	/// hurts that monkey once, until its tail is back.
	/// </summary>
	public void NotifyCollisionWithTail(Tail tail) {
		if (_itemData == null || _itemData.IsDead || !_itemData.IsReady) {
			return;
		}

		if (tail.ColorId == _itemData.ColorId || tail.MixColorId == _itemData.ColorId) {
			_collectorTail = tail;
			_itemData.IsDead = true;
			gameObject.collider.enabled = false;

			ExecuteEnemyReaction();
		}
		else if (!tail.BadItemCollected) {
			MonkeysManager.Instance.NotifyBadItemCollected(tail.ColorId);
		}
	}

	/// <summary>
	/// The creature was killed: its value flies to the score.
	/// </summary>
	protected virtual void ExecuteEnemyReaction() {
		if (_itemData.Value > 0) {
			Count count = NotificationsManager.Instance.Notify(ComboType.Count, transform.localPosition, 0.5f, 0.3f, 0f, -30f, true) as Count;

			if (count) {
				count.SetValue(_itemData.Value);
			}
		}
	}

	protected virtual void OnReactionStart() {
	}

	protected virtual void OnReactionComplete() {
		DestroyItem();
	}

	public virtual void DestroyItem() {
		CancelInvoke("TransitionIn");

		_collectorTail = null;
		// Clearing _itemData makes the creature's updates return early until it is destroyed.
		_itemData = null;

		if (gameObject) {
			Destroy(gameObject);
		}
	}

	void OnDestroy() {
		DestroyItem();
	}
}
