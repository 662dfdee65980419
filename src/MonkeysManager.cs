/*
 * Coordinates the monkeys held in Monkeys. Awake caches each Monkey script by index, so a colour
 * id also serves as the index into Monkeys and _monkeyScripts everywhere below. It tracks which
 * colour ids are currently drawing, whether a colour mix is pending or in effect, and an ordered
 * list of colours that took part in a mega chain. Most methods either send one call to every
 * monkey or forward it to the monkey at colorId. The rest combine tail data for scoring. Awake
 * must run before any other member is used, because the caches and the MovementCounter singleton
 * are created there.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MonkeysManager : MonoBehaviour {
	
	/// <summary>
	/// Awake loops over Monkeys.Length, but _monkeyScripts has four slots, so this array must hold
	/// at most four entries, each with a Monkey component.
	/// </summary>
	public GameObject[] Monkeys = new GameObject[4];
	public List<int> ActiveMixColors = new List<int>();

	private int monkeysAmount;
	public exAtlas MonkeysAtlas;
	
	public int IddleMonkeys = 4;

	/// <summary>
	/// Set once two or more monkeys are active, and cleared when a Tail starts a mix or when mix
	/// state is cleared.
	/// </summary>
	public bool willMixColors;
	/// <summary>
	/// Mirrors whether any tail has IsColorMixActive, recomputed by UpdateHasColorMix and set
	/// directly by Tail.SetFirstMixColorsNodeIndex.
	/// </summary>
	public bool hasMixedColors;
	/// <summary>
	/// Holds colour ids with no duplicates, in the order their pairs were added.
	/// PrioritizeMegaChainColorIds can move a pair to the front.
	/// </summary>
	public List<int> megaChainColorIds = new List<int>();

	private List<int> _activeMonkeys;
	private int _activeMonkeysAmount;
	private Monkey[] _monkeyScripts = new Monkey[4];
	private static MonkeysManager instance;
	private MovementCounter _movementCounter;

	/// <summary>
	/// Creating the MovementCounter here also sets its static Instance, which ComputeTailsLengths
	/// reads. Each run of Awake replaces the earlier counter.
	/// </summary>
	private void Awake(){
		instance = this;
		monkeysAmount = Monkeys.Length;

		for (int i = 0; i < monkeysAmount; i++) {
			_monkeyScripts[i] = Monkeys[i].GetComponent<Monkey>();
		}

		_activeMonkeys = new List<int>(monkeysAmount);

		// NOTE: Instinciate MovmementCounter
		_movementCounter = new MovementCounter();
	}

	public static MonkeysManager Instance{
		get{
			return instance;
		}
	}

	/// <summary>
	/// A colorId of -1 sums ActualTailLength over all monkeys. Any other value returns only that
	/// monkey's length; for example, colorId 2 reads _monkeyScripts[2] alone.
	/// </summary>
	public float GetActualTailsLength(int colorId = -1) {
		float totalLength = 0f;

		if( colorId == -1) {
			for( int i = 0; i < monkeysAmount; i++ ) {
				totalLength += _monkeyScripts[i].TailScript.TailInputData.ActualTailLength;
			}

		} else {
			totalLength = _monkeyScripts[colorId].TailScript.TailInputData.ActualTailLength;
		}

		return totalLength;
	}

	/// <summary>
	/// Each monkey adds its TotalTailLength, plus its pending TailLength when that is at least
	/// 0.0001, rounded per monkey before summing. For example, two totals of 10.4 with nothing
	/// pending give 10 + 10 = 20, not 21.
	/// </summary>
	public int GetTotalTailsLength() {
		int totalLength = 0;
		for( int i = 0; i < monkeysAmount; i++ ) {
			float potentialTailLength = _monkeyScripts[i].TailScript.TailInputData.TailLength;
			if( potentialTailLength >= 0.0001f ) {
				totalLength += Mathf.RoundToInt(_monkeyScripts[i].TailScript.TailInputData.TotalTailLength + potentialTailLength);
			} else {
				totalLength += Mathf.RoundToInt(_monkeyScripts[i].TailScript.TailInputData.TotalTailLength);
			}
			
		}


		return totalLength;
	}

	/// <summary>
	/// Tail.Init reads UseColliders once to decide whether to create a TailColliders component, and
	/// the tail checks it again before each later collider call.
	/// </summary>
	public void SetCollidersUse( bool use ) {
		for( int i = 0; i < monkeysAmount; i++ ) {
			_monkeyScripts[i].TailScript.UseColliders = use;
		}
	}

	// Public Getters
	public List<int> ActiveMonkeys{
		get{
			return _activeMonkeys;
		}
	}
	public GameObject GetMonkey( int colorId ) {
		return Monkeys[colorId];
	}

	/// <summary>
	/// Averages PersistentFinalAverage only over monkeys whose value is at least 0.001, so idle
	/// tails don't pull the result down. For example, values 4, 0 and 6 give (4 + 6) / 2 = 5.
	/// </summary>
	public float GetTotalTailsAverageSpeed() {
		float hotFinalTotal = 0f;
		
		int validCount = 0;
		for( int i = 0; i < monkeysAmount; i++ ) {
			float finalAverage = _monkeyScripts[i].TailScript.TailInputData.TailSpeedData.AverageTailSpeed.PersistentFinalAverage;
			if( finalAverage >= 0.001f ) {
				hotFinalTotal += finalAverage;
				validCount++;
			}
		}

		hotFinalTotal /= validCount;

		return hotFinalTotal;
	}


	public void SetupMonkeys( LevelData levelData ) {
		for (int i = 0; i < monkeysAmount; i++) {
			_monkeyScripts[i].Setup( levelData );
		}
	}
	
	public int ActiveMonkeysAmount{
		get{
			return _activeMonkeysAmount;
		}
	}
	
	/// <summary>
	/// Stops at the first tail that is not idle.
	/// </summary>
	public bool AllMonkeysAreIddle{
		get{
			bool allAreIddle = true;

			for( int i = 0; i < monkeysAmount; i++ ) {
				if( ! _monkeyScripts[i].TailScript.IsIddle ) {
					allAreIddle = false;
					break;
				}
			}

			return allAreIddle;
		}
	}
	
	
	public bool IsMonkeysActive( int colorId ){
		return _activeMonkeys.Contains( colorId );
	}
	
	/// <summary>
	/// Hides the level title on every call, even for a colour that is already active. A new id is
	/// appended once, and willMixColors turns true as soon as two colours are active.
	/// </summary>
	public void AddActiveMonkey( int colorId ){
		int existingColorIndex = _activeMonkeys.IndexOf( colorId );

		BottomBar.Instance.HideLevelTitle();

		if( existingColorIndex == -1 ){
			_activeMonkeys.Add( colorId );
			_activeMonkeysAmount = _activeMonkeys.Count;
			MonkeysManager.Instance.willMixColors = _activeMonkeysAmount >= 2;
		}

	}

	/// <summary>
	/// Adds each id only if it is absent, so a repeated pair keeps its first position.
	/// </summary>
	public void AddToMegaChainColorIds( int primaryColorId, int secondaryColorId ) {
		if( ! megaChainColorIds.Contains(primaryColorId) ) {
			megaChainColorIds.Add( primaryColorId );
		}
		
		if( ! megaChainColorIds.Contains(secondaryColorId)) {
			megaChainColorIds.Add( secondaryColorId );
		}
	}

	public void RemoveFromMegaChainColorIds( int primaryColorId, int secondaryColorId ) {

		megaChainColorIds.Remove(primaryColorId);
		megaChainColorIds.Remove(secondaryColorId);

	}

	// NOTE: We need this to allow new order of colors
	public void PrioritizeMegaChainColorIds( int primaryColorId, int secondaryColorId ) {

		// Moves the pair to the front only when primaryColorId is present and not already first;
		// an index of -1 or 0 changes nothing. For example, [3, 1, 0, 2] with primary 0 and
		// secondary 2 becomes [3, 1], then [0, 3, 1], then [0, 2, 3, 1].
		int index = megaChainColorIds.IndexOf( primaryColorId );

		if( index > 0 ) {
			RemoveFromMegaChainColorIds( primaryColorId, secondaryColorId );
			megaChainColorIds.Insert(0, primaryColorId);
			megaChainColorIds.Insert(1, secondaryColorId);
		}

	}

	/// <summary>
	/// Leaves willMixColors as it is; only ClearActiveMixColors and Reset lower it.
	/// </summary>
	public void RemoveActiveMonkey( int colorId ){

		int existingColorIndex = _activeMonkeys.IndexOf( colorId );

		if( existingColorIndex != -1 ){
			_activeMonkeys.RemoveAt( existingColorIndex );
			_activeMonkeysAmount = _activeMonkeys.Count;
		}

	}
	
	/// <summary>
	/// Resets the mix flags and both colour lists but leaves the active-monkey list alone.
	/// </summary>
	public void ClearActiveMixColors(){
		hasMixedColors = false;
		willMixColors = false;
		this.ActiveMixColors.Clear();
		this.megaChainColorIds.Clear();
	}

	public void Reset() {
		willMixColors = false;
		hasMixedColors = false;
		
		for( int i = 0; i < monkeysAmount; i++ ) {
			_monkeyScripts[i].Reset( true, true );
			_monkeyScripts[i].ChangeMotionState( "MONKEY-STOPPED" );
		}

		ClearActiveMixColors();
		
	}
	
	public void NotifyGoodItemCollected( int colorId ) {
		_monkeyScripts[colorId].NotifyGoodItemCollected();
	}
	
	/// <summary>
	/// A bad item ends the current interaction for that colour. Its per-interaction item count and
	/// the pending combo notifications are reset, and any colour mix is dropped.
	/// </summary>
	public void NotifyBadItemCollected( int colorId ) {
		_monkeyScripts[colorId].NotifyBadItemCollected();
		
		ItemsManager.Instance.ResetItemsCollectedPerInteraction( colorId );
		NotificationsManager.Instance.Reset(); // Forces the rest of the combo notifications to be cleaned
		
		ClearActiveMixColors();
	}

	public void NotifyNeutralItemCollected( int colorId ) {

		GameObject monkeyObject = GetMonkey( colorId);
		Monkey monkey =  monkeyObject.GetComponent<Monkey>();

		_monkeyScripts[colorId].NotifyNeutralItemCollected();

	}

	/// <summary>
	/// Tail.OnTailIddle calls this once a tail has fully retracted. When every tail is idle, mix
	/// state is cleared, and if the level is complete all monkeys transition out. In either case
	/// the colour is removed from the active list afterwards.
	/// </summary>
	public void NotifyMonkeyIsIddle( int colorId ) {

		if( AllMonkeysAreIddle ) {
			ClearActiveMixColors();

			if( ItemsManager.Instance.LevelIsComplete ) {
				for( int i = 0; i < monkeysAmount; i++ ) {
					_monkeyScripts[i].TransitionOut();
				}
			}
		}

		RemoveActiveMonkey( colorId );
	}

	/// <summary>
	/// Awards the best-path combo only when the rounded total tail length is within the level's
	/// limit and the move count does not exceed the level minimum. Notify may return null, so
	/// DidBestPath is set only when a notification was shown.
	/// </summary>
	private void ComputeTailsLengths() {
		if( ( Instance.GetTotalTailsLength() <= LevelsManager.Instance.LevelTotalTailsLength ) && ( MovementCounter.Instance.Count <= LevelsManager.Instance.ActiveLevelData.LevelMinimumMovements ) ) {
			BestPath bestPath = NotificationsManager.Instance.Notify( ComboType.BestPath, Vector3.zero, 0.7f, 0f, 0f, -30F, false ) as BestPath;

			if( bestPath ) {
				bestPath.SetValue( 2f );
				ScoreManager.Instance.DidBestPath = true;
			}

		}
	}


	public void NotifyItemsReady() {
		// Monkeys are enabled before their transition in starts.
		EnableMonkeys();
		TransitionInMonkeys();
	}
	
	public void ChangeMonkeysMotionState( string state ) {
		for( int i = 0; i < monkeysAmount; i++ ) {
			_monkeyScripts[i].ChangeMotionState( state );
		}
	}

	public void NotifyGameOver( ){
		ChangeMonkeysMotionState( "MONKEY-FAILED" );
		// Random.Range with int bounds excludes the upper bound, so the clip suffix is always 1 or
		// 2.
		Global.SoundFxAudioManager.PlayOneShotAudio( "MonkeyFailed" + Random.Range(1, 3).ToString(), Vector3.zero, 0.5f, false, 1f);
	}

	/// <summary>
	/// The best path is checked only on a successful level. The share of correctly collected items
	/// then picks the outcome. Below 0.33 plays the failed state and sound. Below 0.66 shows GOOD!,
	/// and below 1 shows VERY GOOD!. At 1 or above it shows PERFECT! with a best path (otherwise
	/// GREAT!), plus the success state and sound. For example, 0.5 shows GOOD! with no state
	/// change. Colliders are disabled in every case.
	/// </summary>
	public void NotifyLevelComplete() {
		if( ItemsManager.Instance.LevelIsSuccessful ) {
			ComputeTailsLengths();
		}

		float percentCollectedRight;
		percentCollectedRight = ItemsManager.Instance.GetPercentCollectedRightPerLevel();

		if( percentCollectedRight < 0.33f ){
			ChangeMonkeysMotionState( "MONKEY-FAILED" );
			Global.SoundFxAudioManager.PlayOneShotAudio( "MonkeyFailed" + Random.Range(1, 3).ToString() , Vector3.zero, 1f, false, 1f);
		}else{
			Warning warning = NotificationsManager.Instance.Notify( ComboType.Warning, new Vector3( 0, -300, 0 ), 0.5f, 0, 0, -35, true ) as Warning;

			if( percentCollectedRight < 0.66f){
				if( warning ) {
					warning.SetValue( "GOOD!" );
				}
			}
			else if(percentCollectedRight < 1f){
				if( warning ) {
					warning.SetValue( "VERY GOOD!" );
				}
			}
			else{
				if( warning ) {
					warning.SetValue( ScoreManager.Instance.DidBestPath ? "PERFECT!" : "GREAT!" );
				}
				ChangeMonkeysMotionState( "MONKEY-SUCCESS" );
				Global.SoundFxAudioManager.PlayOneShotAudio( "MonkeySuccess" , Vector3.zero, 1f, false, 1f);
			}
		}


		DisableMonkeysColliders();
	}


	public void DisableMonkeysColliders() {
		for( int i = 0; i < monkeysAmount; i++ ) {
			// This is the Monkey's own collider, separate from the TailColliders segment pool.
			_monkeyScripts[i].collider.enabled = false;
		}
	}

	public void DisableMonkeys() {
		for( int i = 0; i < monkeysAmount; i++ ) {
			_monkeyScripts[i].DisableMonkey();
		}
	}

	public void EnableMonkeys() {
		for( int i = 0; i < monkeysAmount; i++ ) {
			_monkeyScripts[i].EnableMonkey();
		}
	}

	public void TransitionInMonkeys() {
		for( int i = 0; i < monkeysAmount; i++ ) {
			_monkeyScripts[i].TransitionIn();
		}
	}

	public void TransitionOutMonkeys() {
		for( int i = 0; i < monkeysAmount; i++ ) {
			_monkeyScripts[i].TransitionOut();
		}
	}

	public bool HasBadItemCollected() {
		for( int i = 0; i < monkeysAmount; i++ ) {
			if( _monkeyScripts[i].BadItemCollected ) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Tail.ReturnTail calls this after a tail leaves its mix, so the flag clears only when no tail
	/// is still mixing.
	/// </summary>
	public void UpdateHasColorMix() {
		bool colorMix = false;

		for( int i = 0; i < monkeysAmount; i++ ) {
			if( _monkeyScripts[i].TailScript.IsColorMixActive ) {
				colorMix = true;
				break;
			}
		}

		hasMixedColors = colorMix;
	}

	public void EnableMix( int colorId ) {
		_monkeyScripts[colorId].EnableMix();
	}
}
