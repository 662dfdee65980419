using UnityEngine;

/**
 * @class		AbstractItem
 * @brief		Abstract class for all the collectable items of the game
 * @date     	09/10/2014 (last update)
 * @file		AbstractItem.cs
 * @ingroup		Items
 */

public class AbstractItem : MonoBehaviour {
	
	/// <summary>
	/// The itemSprite.
    /// @brief It's the sprite that represent the item.
	/// </summary>
	protected exSprite _sprite;
	
	/// <summary>
	/// The itemOscillator.
    /// @brief The oscillator defines the direction, strength of the oscillation of the item.
	/// </summary>
	protected Oscillator _oscillator;
	
	/// <summary>
	/// The itemData.
    /// @brief It's the representation of the information define in de XML file for each XML file level.
	/// </summary>
	protected ItemData _itemData;
	
	/// <summary>
	/// The collectorTail.
    /// @brief The tail is used to know what Monkey has collected that item.
	/// </summary>
	protected Tail _collectorTail;
	
	/// <summary>
	/// The cam.
    /// @brief It's the camera that is viewing this item.
	/// </summary>
	protected Camera _cam;
	
    /// <summary>
    /// Awake this instance.
    /// </summary>
	private void Awake() {
		// Every item is put on the items layer as soon as it wakes, before Init runs, so
		// layer-based checks see it from the start.
		gameObject.layer = Global.ITEMS_LAYER;
	}
	
    /// <summary>
    /// Splatter motion.
    /// </summary>
    /// <param name="pos">Position.</param>
	public void SplatterMotion(Vector3 pos) {
		// The splatter is pushed 50 units toward the camera on z, and Splat moves it 10 more, so
		// it ends 60 units in front of the given position.
		Vector3 moveBackBit = new Vector3(0, 0, -50f);
		pos += moveBackBit;
		// A ColorId of -1 means the item has no monkey colour and gets the standard splatter
		// colour; any other value is used as an index into the monkey colour list.
		ItemSplatter.Splat(pos, gameObject.transform.localRotation, _itemData.ColorId == -1
			? Colors.Instance.STANDARDITEMSPLATTER : Colors.Instance.GetAllMonkeyColors()[_itemData.ColorId]);
	}
	
	/// <summary>
	/// Gets the scale of the item.
	/// </summary>
	/// <value>The scale of the item.</value>
	/// <returns>The scale of the item.</returns>
	public float Scale { 
		// This getter always reads the transform scale, even when the scale was written to the
		// sprite, so it can differ from ScaleX in that mode.
		get {
			return gameObject.transform.localScale.x;
		}
		
		set { 
			// Both axes take the same value and z is fixed at 1; the item data, the oscillator and
			// the rendered scale are all updated together so they stay in step.
			_itemData.Scl = new Vector3(Tools.GetDecimal(value), Tools.GetDecimal(value), 1f);

			_oscillator.SettedScale = _itemData.Scl;
			
			// With the sprite scale optimization on, only the sprite scale changes and the
			// transform keeps its own scale, which is why the getters below read from the sprite
			// in that case.
			if(_oscillator.UseExSpriteScaleOptimization){
				_sprite.scale = _itemData.Scl;
			}else{
				gameObject.transform.localScale = _itemData.Scl;
			}
		}
	}
	
	/// <summary>
	/// Gets the scale on x axis of the item.
	/// </summary>
	/// <value>The scale on x axis.</value>
	/// <returns>The scale on the X axis.</returns>
	public float ScaleX {
		
		get { 
			return _oscillator.UseExSpriteScaleOptimization ? _sprite.scale.x : gameObject.transform.localScale.x;
		}
		
		set { 
			// Only x takes the new value; y is kept from the stored data rather than read from the
			// sprite or transform.
			_itemData.Scl = new Vector3(Tools.GetDecimal(value), Tools.GetDecimal(_itemData.Scl.y), 1f);
			
			_oscillator.SettedScale = _itemData.Scl;
			
			if(_oscillator.UseExSpriteScaleOptimization){
				_sprite.scale = _itemData.Scl;
			}else{
				gameObject.transform.localScale = _itemData.Scl;
			}
		}
	}
		
	/// <summary>
	/// Gets the scale on y axis of the item.
	/// </summary>
	/// <value>The scale on y axis.</value>
	/// <returns>The scale on the Y axis.</returns>
	public float ScaleY {
		get { 
			return _oscillator.UseExSpriteScaleOptimization ? _sprite.scale.y : gameObject.transform.localScale.y;
		}
		
		set { 
			// Only y takes the new value; x is kept from the stored data.
			_itemData.Scl = new Vector3(Tools.GetDecimal(_itemData.Scl.x), Tools.GetDecimal(value), 1f);
			
			_oscillator.SettedScale = _itemData.Scl;
			
			if(_oscillator.UseExSpriteScaleOptimization){
				_sprite.scale = _itemData.Scl;
			}else{
				gameObject.transform.localScale = _itemData.Scl;
			}
		}
	}
		
	/// <summary>
	/// The X position of the item.
    /// @brief Gets/Sets the position on X axis
	/// </summary>
	public float PositionX {
		get {
			return _oscillator.SettedPosition.x;
		}
		
		set {
			// X is snapped to the nearest multiple of 10, e.g. 47 becomes 50 and 44 becomes 40; y
			// and z are kept.
			_oscillator.SettedPosition = new Vector3((Mathf.Round(value/10) * 10), _oscillator.SettedPosition.y, _oscillator.SettedPosition.z);
			// The transform is set from the snapped oscillator position so the shown position and
			// the stored position match.
			gameObject.transform.position = _oscillator.SettedPosition;
		}
	}
	
	/// <summary>
	/// The Y position of the item.
    /// @brief Gets/Sets the position on Y axis
	/// </summary>
	public float PositionY {
		get {
			return _oscillator.SettedPosition.y;
		}
		
		set {
			// Y is snapped to the nearest multiple of 10 in the same way, e.g. -23 becomes -20.
			_oscillator.SettedPosition = new Vector3(_oscillator.SettedPosition.x, (Mathf.Round(value/10) * 10), _oscillator.SettedPosition.z);
			gameObject.transform.position = _oscillator.SettedPosition;
		}
	}
	
    /// <summary>
    /// Init the instance with specific item data.
    /// </summary>
    /// <param name="itemData">Item data.</param>
	public virtual void Init(ItemData itemData){
		// Subclasses are expected to override this and set up the sprite, oscillator and item
		// data.
		Debug.LogError("Not Implemented");
	}
	
	/// <summary>
	/// Gets the camera.
	/// </summary>
	/// <returns>The cam.</returns>
	public Camera Cam {
		get { 
			return _cam;
		}
	}
	
	/// <summary>
	/// Gets the item sprite.
	/// </summary>
	/// <returns>The sprite.</returns>
	public exSprite Sprite {
		get { 
			return _sprite;
		}
	}
	
	/// <summary>
	/// Gets or sets the collector tail. Property of a tail that have collect the item.
	/// </summary>
	/// <returns>The collector tail.</returns>
	/// <param name="value">Value.</param>
	public Tail CollectorTail {
		get { 
			return _collectorTail;
		}
		
		set { 
			_collectorTail = value;
		}
	}
	
    /// <summary>
    /// Gets the item data.
    /// </summary>
    /// <value>The data.</value>
	public ItemData Data {
		get { 
			return _itemData;
		}
	}
	
    /// <summary>
    /// Gets the item oscillator.
    /// </summary>
    /// <value>The osc.</value>
	public Oscillator Osc {
		get { 
			return _oscillator;
		}
	}
	
	/// <summary>
	/// Clone this current instance and return it.
	/// </summary>
	/// <returns>The item data clone instance</returns>
	public ItemData Clone() {
		// The data copy is taken first and then overwritten with the live oscillator values, so
		// the clone reflects the current position, rotation, scale and motion settings.
		ItemData obj = _itemData.Clone();
		obj.OscDelayX = _oscillator.DelayX;
		obj.OscDelayY = _oscillator.DelayY;
		obj.OscDelayRot = _oscillator.DelayRot;
		obj.OscX = _oscillator.PosOscillationX;
		obj.OscY = _oscillator.PosOscillationY;
		obj.OscRot = _oscillator.RotationOscillation;
		obj.OscSclX = _oscillator.ScaleOscillationX;
		obj.OscFlip = _oscillator.AllowFlip;
		obj.OscSclY = _oscillator.ScaleOscillationY;
		obj.OscSpeedPX = _oscillator.SpeedRadiansPX;
		obj.OscSpeedPY = _oscillator.SpeedRadiansPY;
		obj.Pos = _oscillator.SettedPosition;
		obj.Rot = _oscillator.SettedRotation;
		obj.OscSpeedR = _oscillator.SpeedRadiansR;
		obj.Scl = _oscillator.SettedScale;
		// The chameleon colour change delay is only kept when this object has a ChameleonNut
		// component.
		if (gameObject.GetComponent<ChameleonNut>() != null) {
			obj.ChameleonChangeDelay = gameObject.GetComponent<ChameleonNut>().chameleonChangeDelay;
		}
		return obj;
	}
	
	/// <summary>
	/// Gets the renderer.
	/// </summary>
	/// <returns>The renderer.</returns>
	public virtual Renderer GetRenderer() {
		return gameObject.transform.renderer;
	}	
	
	/// <summary>
	/// Paint the item with a color.
	/// </summary>
	/// <param name="colorId">Color identifier.</param>
	/// <param name="temp">If set to <c>true</c> temporary.</param>
	/// <param name="tempSeconds">Temporary seconds.</param>
	/// <param name="wasTempPaint">If set to <c>true</c> was temp paint.</param>
	public virtual void Paint(int colorId, bool temp = false, float tempSeconds = 5, bool forcePaint = false, bool wasTempPaint = false) {
	}
}
