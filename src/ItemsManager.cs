/*
 * Keeps a single instance that builds each level's items and tracks how they are grabbed,
 * collected and recoloured. CreateItems resets all state, then a coroutine creates the items one
 * frame later, setting per-type values and staggered appearance delays. Items report back through
 * NotifyItemReady, GrabItem, CollectItem and UpdateItem. Those counters decide when the monkeys
 * are released, when the level completes and when it fails because too many fruits were collected
 * wrong. Arrays of length 8 are indexed by colour id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemsManager:MonoBehaviour {
	
	public exAtlas nutsAtlas;
	public exAtlas chameleonAtlas;
	/// <summary>
	/// Counts both right and wrong collections; the level completes when it reaches
	/// CollectableAmount.
	/// </summary>
	public int Collected;
	public int CollectedPerInteraction;
	public int Grabbed;
	public bool AllItemsReady;
	
	private int _collectableAmount;
	private int _collectedRightPerInteraction;
	private int _grabbedAmount;
	private int _collectedRightAmount;
	private int _collectedWrongAmount;
	private float _percentCollectedRightPerLevel;
	private float _collectedRightAveragePerInteraction;
	private float _percentCollectedWrongPerLevel;
	private bool _levelIsComplete;
	private bool _levelFailed;
	private int _allItemsAmount;
	private int _readyItemsAmount;
	private List<AbstractItem> _items;
	private List<AbstractGoodItem> _grabbedItems;
	/// <summary>
	/// _percentCollectedPerMonkey is read by GetPercentCollectedPerMonkey but never written or
	/// reset in this class.
	/// </summary>
	private float[] _percentCollectedPerColor = new float[8];
	private float[] _percentCollectedPerMonkey = new float[8];
	private int[] _itemsCollectedPerInteraction = new int[8];
	private int[] _itemsGrabbedPerInteraction = new int[8];
	private int[] _itemsCollectedPerLevel = new int[8];
	private int _chameleonNutsAmount;
	private LevelData _levelData;
	/// <summary>
	/// Chameleon nuts in creation order; only the first _chameleonNutsAmount slots are used, and
	/// disposed ones are set to null rather than removed.
	/// </summary>
	private ChameleonNut[] _chameleonNutsPool = new ChameleonNut[200];
	
	private static ItemsManager instance;
	
	public int[] ItemsAmountPerColor = new int[8];
	
	
	/// <summary>
	/// Starts equal to ItemsAmountPerColor but can be lowered by
	/// RemoveFromActualCollectableAmountPerColor; CreateItem and UpdateItem set it back to the
	/// per-colour total.
	/// </summary>
	public int[] ActualItemsAmountPerColor = new int[8];
	
	/// <summary>
	/// Set in Awake, so it is null before this component wakes.
	/// </summary>
	public static ItemsManager Instance {
		
		get {
			return instance;
		}
	}
	
	private void Awake() {
		
		_items = new List<AbstractItem>();
		_grabbedItems = new List<AbstractGoodItem>();
		
		instance = this;
		
		ResetAllItemsCollectedPerInteraction();
		ResetAllItemsGrabbedPerInteraction();
		ResetItemsAmountPerColor();
		ResetAllItemsCollectedPerLevel();
	}
	
	public int CollectableAmount {
		
		get {
			return _collectableAmount;
		}
	}
	
	public int AllItemsAmount
	{
		get
		{
			return _allItemsAmount;
		}
	}
	
	public bool LevelFailed {
		
		get {
			return _levelFailed;
		}
	}
	
	public int GetActualCollectableAmountPerColor(int colorId)
	{
		return ActualItemsAmountPerColor[colorId];
	}
	
	public void RemoveFromActualCollectableAmountPerColor(int colorId, int amountToRemove)
	{
		ActualItemsAmountPerColor[colorId] -= amountToRemove;
	}
	
	public int GetCollectableAmountPerColor(int colorId) {
		
		return ItemsAmountPerColor[colorId];
	}
	
	public bool LevelIsComplete {
		
		get {
			return _levelIsComplete;
		}
	}
	
	public bool LevelIsSuccessful {
		
		get {
			// A level is successful only when every collectable was collected right, i.e.
			// _collectedRightAmount equals _collectableAmount.
			return Mathf.Approximately(GetPercentCollectedRightPerLevel(), 1f);
		}
	}
	
	public int GetCollectedRightAmountPerInteraction() {
		
		return _collectedRightPerInteraction;
	}
	
	public int GetCollectedRightAmountPerLevel() {
		
		return _collectedRightAmount;
	}
	
	public float CollectedRightAveragePerInteraction {
		
		get {
			return _collectedRightAveragePerInteraction;
		}
	}
	
	public int GetItemsCollectedPerColor(int colorId) {
		
		return _itemsCollectedPerLevel[colorId];
	}
	
	public float GetPercentCollectedRightPerLevel() {
		
		return _percentCollectedRightPerLevel;
	}
	
	public float GetPercentCollectedPerColor(int colorId) {
		
		return _percentCollectedPerColor[colorId];
	}
	
	public float GetPercentCollectedPerMonkey(int colorId) {
		
		return _percentCollectedPerMonkey[colorId];
	}
	
	public bool HasItemsCollectedPerLevel(int colorId) {
		
		return _itemsCollectedPerLevel[colorId] > 0;
	}
	
	public int[] GetItemsCollectedPerInteractionArray() {
		
		return _itemsCollectedPerInteraction;
	}
	
	public bool HasItemsCollectedPerInteraction(int colorId) {
		
		return _itemsCollectedPerInteraction[colorId] > 0;
	}
	
	public int GetGrabbedAmount() {
		
		return _grabbedAmount;
	}
	
	public int[] GetItemsGrabbedPerInteractionArray() {
		
		return _itemsGrabbedPerInteraction;
	}
	
	public float GetPercentGrabbedRightPerLevel() {
		
		// Divides by _collectableAmount, so with no good items the result is NaN or infinity, not zero.
		return (float)(_collectedRightAmount + _grabbedAmount) / _collectableAmount;
	}
	
	public float GetPercentGrabbedRightPerInteraction() {
		
		// Share of collectable items currently grabbed but not yet scored, e.g. 3 of 10 gives 0.3.
		return (float)_grabbedAmount / _collectableAmount;
	}
	
	public bool HasItemsGrabbed(int colorId) {
		
		return _itemsGrabbedPerInteraction[colorId] > 0;
	}
	
	/// <summary>
	/// Clears only the given colour's slot but resets the all-colour interaction counters as well.
	/// </summary>
	public void ResetItemsCollectedPerInteraction(int colorId) {
		
		CollectedPerInteraction = 0;
		_itemsCollectedPerInteraction[colorId] = 0;
		_collectedRightPerInteraction = 0;
	}
	
	public void ResetItemsGrabbedPerInteraction(int colorId) {
		
		_itemsGrabbedPerInteraction[colorId] = 0;
		_grabbedAmount = 0;
	}
	
	public void ResetAllItemsCollectedPerInteraction() {
		
		for (int i = _itemsCollectedPerInteraction.Length, j = 0; j < i; j++) {
			
			_itemsCollectedPerInteraction[j] = 0;
		}
		
		_collectedRightPerInteraction = 0;
		_collectedRightAveragePerInteraction = 0f;
		CollectedPerInteraction = 0;
	}
	
	public void ResetAllItemsGrabbedPerInteraction() {
		
		for (int i = _itemsGrabbedPerInteraction.Length, j = 0; j < i; j++) {
			
			_itemsGrabbedPerInteraction[j] = 0;
		}
		
		_grabbedAmount = 0;
	}
	
	public void ResetItemsAmountPerColor() {
		
		for (int i = ItemsAmountPerColor.Length, j = 0; j < i; j++) {
			
			ItemsAmountPerColor[j] = 0;
			ActualItemsAmountPerColor[j] = 0;
		}
	}
	
	public void ResetAllItemsCollectedPerLevel() {
		
		for (int l = _itemsCollectedPerLevel.Length, i = 0; i < l; i++) {
			
			_itemsCollectedPerLevel[i] = 0;
			// _percentCollectedPerMonkey is not cleared here.
			_percentCollectedPerColor[i] = 0;
		}
	}
	
	public void CreateItems(LevelData levelData) {
		
		Reset();
		
		_levelData = levelData;
		StartCoroutine("CreateItemsAfterReset");
	}
	
	/// <summary>
	/// Waits until end of frame, so new items are not made in the same frame in which Reset cleared
	/// the old ones.
	/// </summary>
	private IEnumerator CreateItemsAfterReset() {
		
		yield return new WaitForEndOfFrame();
		
		_allItemsAmount = _levelData.ItemsData.Count;
		
		bool tailCollidersNecessary = false;
		
		for (int i = 0; i < _allItemsAmount; i++) {
			
			ItemData itemData = _levelData.ItemsData[i];
			itemData.Scl = Vector3.one;
			
			switch (itemData.Type) {
			case "Zarachne":
				itemData.OscSpeedPX = 0f;
				itemData.OscSpeedPY = 0f;
				// Any Zarachne, Moloch, Arion or ArionAdult in the level turns on tail colliders
				// for every monkey.
				tailCollidersNecessary = true;
				itemData.Value = 5000;
				break;
			case "Moloch":
				itemData.OscSpeedSX = 0f;
				itemData.OscSpeedSY = 0f;
				tailCollidersNecessary = true;
				itemData.Value = 3000;
				break;
			case "Arion":
				tailCollidersNecessary = true;
				itemData.Value = 0;
				break;
			case "ArionAdult":
				tailCollidersNecessary = true;
				itemData.Value = 0;
				break;
			case "Nut":
				itemData.Value = itemData.SubType == "White" ? 3000 : 1000;
				itemData.Scl = new Vector3(1.2f, 1.2f, 1.2f);
				break;
			case "ChameleonNut":
				itemData.OscSpeedPX = 0f;
				itemData.OscSpeedPY = 0f;
				itemData.Value = 2000;
				itemData.Scl = new Vector3(1.2f, 1.2f, 1.2f);
				break;
			}
			
			// Spreads the appearance delays over one second, e.g. 10 items get 0, 0.1 ... 0.9 s.
			itemData.Delay = ((i == 0) ? 0f : ((float)i / _allItemsAmount));
			
			if (Global.LOW_PERFORMANCE) {
				
				itemData.OscSclX = 0f;
				itemData.OscSclY = 0f;
				
				if (itemData.IsGood) {
					
					itemData.OscSpeedR = 0f;
				}
			}
			
			CreateItem(itemData);
		}
		
		MonkeysManager.Instance.SetCollidersUse(tailCollidersNecessary);
		
		yield return null;
	}
	
	public void CreateItem(ItemData itemData) {
		
		itemData.Setup();
		// Index follows the count of items already added, so indices run in creation order.
		itemData.Index = _items.Count;
		
		GameObject itemPrefab = null;
		
		if (itemData.Type == "Zarachne") {
			
			// Zarachne prefabs are looked up by SubType plus Type, e.g. a SubType of X gives
			// Prefabs/Items/XZarachne.
			itemPrefab = Resources.Load("Prefabs/Items/" + itemData.SubType + itemData.Type, typeof(GameObject)) as GameObject;
		}
		else {
			
			itemPrefab = Resources.Load("Prefabs/Items/" + itemData.Type, typeof(GameObject)) as GameObject;
		}

		GameObject itemInstance = Instantiate(itemPrefab, itemData.Pos, Quaternion.Euler(new Vector3(0f, 0f, itemData.Rot))) as GameObject;
		
		if (itemData.IsGood) {
			
			_collectableAmount++;
			
			// Items with a negative colour still count toward _collectableAmount but are not counted in any
			// colour slot.
			if(itemData.ColorId >= 0)
			{
			ItemsAmountPerColor[itemData.ColorId] += 1;
			ActualItemsAmountPerColor[itemData.ColorId] = ItemsAmountPerColor[itemData.ColorId];
			}
			AbstractGoodItem abstractGoodItem = itemInstance.GetComponent<AbstractGoodItem>();
			abstractGoodItem.Init(itemData);
			_items.Add(abstractGoodItem);
			
			if (itemData.IsChameleon) {
				
				// The pool has 200 slots, filled in creation order.
				_chameleonNutsPool[_chameleonNutsAmount] = abstractGoodItem as ChameleonNut;
				_chameleonNutsAmount += 1;
			}
		}
		else if (itemData.IsNeutral) {
			
			AbstractNeutralItem abstractNeutralItem = itemInstance.GetComponent<AbstractNeutralItem>();
			abstractNeutralItem.Init(itemData);
			_items.Add(abstractNeutralItem);
		}
	}
	
	public void RemoveItem(AbstractItem item) {
		
		if (_items.IndexOf(item) > -1) {
			
			_items.Remove(item);
		}
	}
	
	/// <summary>
	/// Moves one item from one colour's totals to another's. Both Actual values are reset to the
	/// totals, dropping any earlier reductions for these two colours.
	/// </summary>
	public void UpdateItem(int from, int to) {
		
		ItemsAmountPerColor[from] -= 1;
		ItemsAmountPerColor[to] += 1;
		
		ActualItemsAmountPerColor[from] = ItemsAmountPerColor[from];
		ActualItemsAmountPerColor[to] = ItemsAmountPerColor[to];
	}
	
	/// <summary>
	/// A grab counts only while the item is alive and the collecting monkey has not taken a bad
	/// item. Otherwise the grab counts for that colour and the global _grabbedAmount are cleared.
	/// Ignored once the level is complete.
	/// </summary>
	public void GrabItem(AbstractGoodItem item) {
		
		if (_levelIsComplete) {
			return;
		}
		
		Monkey monkey = MonkeysManager.Instance.GetMonkey(item.Data.CollectorMonkeyColorId).GetComponent<Monkey>();
		
		if (!item.Data.IsDead && !monkey.BadItemCollected) {
			
			_grabbedAmount++;
			_itemsGrabbedPerInteraction[item.Data.ColorId]++;
			
			float thrust = monkey.TailScript.TailInputData.TailSpeedData.GetThrust();
			
			if (thrust > 0f) {
				
				Count count = NotificationsManager.Instance.Notify(ComboType.Count, item.transform.localPosition, 0.5f, 0.3f, 0f, -30f, true) as Count;
				
				if (count) {
					
					// Shows thrust as a whole number, e.g. 0.42 becomes 42.
					count.SetValue((int)(thrust * 100f));
				}
			}
			
			_grabbedItems.Add(item);
			
			Grabbed++;
			
			if (ScoreManager.Instance.ValidateCombo(ComboType.Chain, item.Data.ColorId, -1)) {
				
				NotificationsManager.Instance.Notify(ComboType.Chain, Vector3.zero, 0.3f, 0f, 4f, -31f, false);
			}
			
			if (ScoreManager.Instance.ValidateCombo(ComboType.SuperChain, item.Data.ColorId, -1)) {
				
				NotificationsManager.Instance.Notify(ComboType.SuperChain, Vector3.zero, 0.5f, 0f, 3f, -34f, false);
			}
		}
		else {
			
			ResetItemsGrabbedPerInteraction(item.Data.ColorId);
		}
	}
	
	public List<AbstractItem> GetAllItems() {
		
		return _items;
	}
	
	/// <summary>
	/// Ignored once the level is complete or failed. A right item moves from grabbed to collected
	/// and updates the per-level and per-colour shares, e.g. 4 of 10 gives 0.4.
	/// </summary>
	public void CollectItem(AbstractGoodItem item) {
		
		if (_levelIsComplete || _levelFailed) {
			
			return;
		}
		
		if (!item.Data.IsDead) {
		
			_collectedRightAmount++;
			_percentCollectedRightPerLevel = (float)_collectedRightAmount / _collectableAmount;
			_collectedRightPerInteraction++;
			_itemsCollectedPerInteraction[item.Data.ColorId]++;
			_itemsCollectedPerLevel[item.Data.ColorId]++;
			_percentCollectedPerColor[item.Data.ColorId] = (float)_itemsCollectedPerLevel[item.Data.ColorId] / ItemsAmountPerColor[item.Data.ColorId];
			_grabbedItems.Remove(item);
			
			// Grabbed counts are floored at zero, since an item can be collected without having
			// been counted as grabbed.
			if (_grabbedAmount > 0) {
				
				_grabbedAmount--;
			}
			
			if (_itemsGrabbedPerInteraction[item.Data.ColorId] > 0) {
				
				_itemsGrabbedPerInteraction[item.Data.ColorId]--;
			}
		}
		else {
			
			MonkeysManager.Instance.ClearActiveMixColors();
			BestPathMovements.Instance.LostBestPath("badCollection");
			
			Count count = NotificationsManager.Instance.Notify(ComboType.Count, item.transform.localPosition, 0.5f, 0.3f, 0f, -30f, true) as Count;
			
			if (count) {
			
				count.SetValue(-100);
			}
			
			_collectedWrongAmount++;
			_percentCollectedWrongPerLevel = (float)_collectedWrongAmount / _collectableAmount;
			
			// Items already being dropped skip this step; DropAllGrabbedItems calls Collect on
			// each of them, and every dropped item then passes through here and counts as one more
			// wrong collection.
			if (!item.Data.IsDropped) {
			
				DropAllGrabbedItems();
			}
		}
		
		Collected++;
		CollectedPerInteraction++;
		// Ratio of right to all collections in the current interaction, e.g. 3 right of 4 gives
		// 0.75.
		_collectedRightAveragePerInteraction = (float)_collectedRightPerInteraction / CollectedPerInteraction;
		
		// Fails on a wrong share strictly above 0.67, e.g. with 10 collectable items 7 wrong (0.7)
		// fails and 6 (0.6) does not.
		if (_percentCollectedWrongPerLevel > 0.67f) {
			
			NotificationsManager.Instance.Notify(ComboType.GameOver, Vector3.zero, 1f, 0f, 2f, -30f, false);
			
			MonkeysManager.Instance.NotifyGameOver();
			
			WarningSmall warningSmall = NotificationsManager.Instance.Notify(ComboType.WarningSmall, new Vector3(0f, -50, 0), 0.5f, 0.7f, 0.5f, -30f, false) as WarningSmall;
			
			if (warningSmall) {
			
				warningSmall.SetValue("TOO MANY FRUITS WASTED!");
			}
			
			// NotifyLevelComplete must run before _levelFailed or _levelIsComplete is set, because it returns early
			// once either flag is true.
			NotifyLevelComplete();
			_levelFailed = true;
		}
		else if (Collected >= _collectableAmount) {
			
			NotifyLevelComplete();
			_levelIsComplete = true;
		}
		else {
			
			_levelIsComplete = false;
		}
	}
	
	/// <summary>
	/// Turns every grabbed item into a dropped wrong collection, destroyed without animation. The
	/// count is taken first and the list is cleared only after the loop.
	/// </summary>
	public void DropAllGrabbedItems() {
		
		int limit = _grabbedItems.Count;
		
		if (limit > 0) {
			
			WarningSmall warningSmall = NotificationsManager.Instance.Notify(ComboType.WarningSmall, _grabbedItems[0].transform.position, 0.5f, 0f, 1f, -30f, false) as WarningSmall;
			
			if (warningSmall) {
			
				warningSmall.GetSpriteFont().useOutline = false;
				warningSmall.SetColor(Colors.Instance.RED);
				// Pluralises by count, e.g. 1 gives "DROPPED\n1 FRUIT!" and 3 gives "DROPPED\n3
				// FRUITS!".
				warningSmall.SetValue("DROPPED\n" + limit + " FRUIT" + (limit > 1 ? "S!" : "!"));
			}
			
			// The splatter uses the colour of the first grabbed item's collecting monkey.
			ItemSplatter.Splat(_grabbedItems[0].transform.position, Quaternion.identity, Colors.Instance.GetMonkeyColors()[_grabbedItems[0].Data.CollectorMonkeyColorId]);
			
			for (int j = 0; j < limit; j++) {
				
				AbstractGoodItem item = _grabbedItems[j];
				
				item.Data.IsDropped = true;
				
				item.collider.enabled = false;
				item.Collect(false,false, false);
			}
			
			Global.SoundFxAudioManager.PlayOneShotAudio("Splatter", Vector3.zero, 1f, false);
			
			_grabbedItems.Clear();
			
			NotificationsManager.Instance.DestroyAllNotificationsOfType(ComboType.Count, false);
			
			ResetAllItemsGrabbedPerInteraction();
		}
	}
	
	/// <summary>
	/// Stops any pending item creation and monkey release, then zeroes every counter and flag
	/// before the items are cleared. Old pool entries stay, but a zero _chameleonNutsAmount makes
	/// them ignored until they are overwritten.
	/// </summary>
	public void Reset() {
		
		StopCoroutine("CreateItemsAfterReset");
		
		_chameleonNutsAmount = 0;
		
		CancelInvoke("ReleaseTheMonkeys");
		
		_readyItemsAmount = 0;
		
		AllItemsReady = false;
		
		_levelIsComplete = false;
		_levelFailed = false;
		
		ResetAllItemsCollectedPerLevel();
		ResetAllItemsCollectedPerInteraction();
		ResetAllItemsGrabbedPerInteraction();
		ResetItemsAmountPerColor();
		
		_collectableAmount = 0;
		_collectedRightPerInteraction = 0;
		_collectedRightAveragePerInteraction = 0;
		_grabbedAmount = 0;
		_collectedRightAmount = 0;
		_percentCollectedRightPerLevel = 0;
		_collectedWrongAmount = 0;
		_percentCollectedWrongPerLevel = 0;
		Grabbed = 0;
		Collected = 0;
		
		_grabbedItems.Clear();
		
		DestroyItems();
		
		_items.Clear();
	}
	
	public void DestroyItems() {
		
		LevelContainer.Instance.Clear();
	}
	
	private void NotifyLevelComplete() {
		
		if (_levelFailed || _levelIsComplete) {
			return;
		}
		
		BestPathMovements.Instance.ComputeBestPathPoints();
		
		MonkeysManager.Instance.NotifyLevelComplete();
		
		LevelsManager.Instance.StartLevelCompleteVerification();
	}
	
	/// <summary>
	/// Releases the monkeys once, when the ready count reaches the level's item count;
	/// AllItemsReady blocks any later call.
	/// </summary>
	public void NotifyItemReady() {
		
		_readyItemsAmount++;
		
		if (_readyItemsAmount >= _allItemsAmount && !AllItemsReady) {
			
			AllItemsReady = true;
											
			ReleaseTheMonkeys();
		}
	}
	
	private void ReleaseTheMonkeys() {

		StartChameleonNuts();

		MonkeysManager.Instance.NotifyItemsReady();
		
		Warning warning = NotificationsManager.Instance.Notify(ComboType.Warning, Vector3.zero, 0.5f, 0f, 0f, -30f, false) as Warning;
		
		if (warning) {
			
			warning.SetValue("GO!");
			
			Global.SoundFxAudioManager.PlayOneShotAudio("Go", Vector3.zero);
		}
	}
	
	public void StartChameleonNuts() {
		
		for (int i = 0; i < _chameleonNutsAmount; i++) {
				
			// Each nut gets its pool index and a start delay spread over 0.3 s, e.g. 4 nuts start
			// at 0, 0.075, 0.15 and 0.225.
			_chameleonNutsPool[i].StartColorChanging(i, ((float)i / _chameleonNutsAmount) * 0.3f);
		}
	}
	
	/// <summary>
	/// Gives the live nuts consecutive indices while skipping nulls, e.g. slots [A, null, C] give A
	/// 0 and C 1. The pool itself and _chameleonNutsAmount stay unchanged.
	/// </summary>
	public void UpdateChameleonNutsIndexes() {
		
		int index = 0;
		for (int i = 0; i < _chameleonNutsAmount; i++) {
			
			if(_chameleonNutsPool[i] != null)
			{
				_chameleonNutsPool[i].UpdateIndex(index);
				index++;
			}
		}
	}

	/// <summary>
	/// Empties the slot instead of shifting the pool, so later pool indices stay valid.
	/// </summary>
	public void DisposeChameleonFruit(int poolIndex)
	{
		_chameleonNutsPool[poolIndex] = null;
		UpdateChameleonNutsIndexes();
	}
}
