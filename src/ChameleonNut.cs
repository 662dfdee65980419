using UnityEngine;

/// <summary>
/// A fruit that cycles its colour through its chameleon sub types once the monkeys are released,
/// each nut one colour ahead of the one before it.
/// </summary>
public class ChameleonNut : AbstractGoodItem {

	/// <summary>
	/// Seconds between two colours.
	/// </summary>
	public float chameleonChangeDelay = 1f;

	private int _poolIndex;
	private int _index;
	private int _step;

	public override void Init(ItemData itemData) {
		if (itemData.ChameleonChangeDelay > 0f) {
			chameleonChangeDelay = itemData.ChameleonChangeDelay;
		}

		base.Init(itemData);
	}

	/// <summary>
	/// Starts cycling after offset seconds; index is the nut's slot in ItemsManager's pool.
	/// </summary>
	public void StartColorChanging(int index, float offset) {
		_poolIndex = _index = index;
		_step = 0;

		CancelInvoke("ChangeColor");
		InvokeRepeating("ChangeColor", offset + chameleonChangeDelay, chameleonChangeDelay);
	}

	/// <summary>
	/// The nut's place among the chameleon nuts still on the level.
	/// </summary>
	public void UpdateIndex(int index) {
		_index = index;
	}

	private void ChangeColor() {
		if (Data == null || Data.IsDead || Data.IsGrabbed) {
			return;
		}

		_step++;

		string[] subTypes = Data.ChameleonSubTypes;
		string subType = subTypes[(_index + _step) % subTypes.Length];
		int colorId = ItemTypes.GetTypeIndex("Good", subType);

		if (colorId != Data.ColorId) {
			// Colour totals move before ColorId changes, as for a painted fruit.
			ItemsManager.Instance.UpdateItem(Data.ColorId, colorId);
		}

		Data.ColorId = Data.OriginalColorId = colorId;
		Data.SubType = subType;

		Sprite.SetSprite(ItemsManager.Instance.chameleonAtlas, ItemsManager.Instance.chameleonAtlas.GetIndexByName(subType + "Chameleon"), false);
		Sprite.Commit();
	}

	/// <summary>
	/// A caught nut keeps its colour and frees its slot in the pool.
	/// </summary>
	protected override void OnCollect() {
		CancelInvoke("ChangeColor");
		ItemsManager.Instance.DisposeChameleonFruit(_poolIndex);
	}
}
