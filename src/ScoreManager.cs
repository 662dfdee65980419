using UnityEngine;

/// <summary>
/// The score of the level under way, shown in the top bar, and the combo rules. Only one instance
/// is expected: Awake overwrites the static Instance.
/// </summary>
public class ScoreManager : MonoBehaviour {

	public int LastScore;
	public bool IsBestScore;
	public bool DidBestPath;

	private int _score;

	private static ScoreManager instance;

	public static ScoreManager Instance {
		get {
			return instance;
		}
	}

	private void Awake() {
		instance = this;
	}

	public int GetScore() {
		return _score;
	}

	public void AddPoints(int points) {
		_score += points;
		TopBar.Instance.SetScore(_score);
	}

	public void MultiplyPoints(float factor) {
		_score = Mathf.RoundToInt(_score * factor);
		TopBar.Instance.SetScore(_score);
	}

	/// <summary>
	/// Chain: every fruit of the colour held by one tail at once, at least two of them.
	/// SuperChain: every fruit still on the level held at once, at least two of them.
	/// MegaChain: a mixed tail went back after every fruit of its mixed colour was collected; the
	/// colour leaves the counted amount, so the second tail of the mix does not fire it again.
	/// </summary>
	public bool ValidateCombo(ComboType type, int colorId, int mixColorId) {
		ItemsManager items = ItemsManager.Instance;

		switch (type) {
		case ComboType.Chain:
			int amount = items.GetActualCollectableAmountPerColor(colorId);
			return amount >= 2 && items.GetItemsGrabbedPerInteractionArray()[colorId] == amount;

		case ComboType.SuperChain:
			int grabbed = items.GetGrabbedAmount();
			return grabbed >= 2 && grabbed == items.CollectableAmount - items.Collected;

		case ComboType.MegaChain:
			if (mixColorId == -1) {
				return false;
			}
			int mixed = items.GetActualCollectableAmountPerColor(mixColorId);
			if (mixed > 0 && items.GetItemsCollectedPerInteractionArray()[mixColorId] >= mixed) {
				items.RemoveFromActualCollectableAmountPerColor(mixColorId, mixed);
				return true;
			}
			return false;
		}

		return false;
	}

	/// <summary>
	/// Between levels.
	/// </summary>
	public void Reset() {
		_score = 0;
		LastScore = 0;
		IsBestScore = false;
		DidBestPath = false;
		TopBar.Instance.SetScore(0);
	}
}
