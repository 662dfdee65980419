using UnityEngine;

/// <summary>
/// Starts the chosen level when the game state opens and shows its name and title. Its position is
/// the play field's offset, which the fruits following a tail take into account.
/// </summary>
public class GamePlayController : MonoBehaviour {

	/// <summary>
	/// The soundtrack's volume during play.
	/// </summary>
	public float MainTrackVolume = 0.6f;

	private static GamePlayController instance;

	public static GamePlayController Instance {
		get {
			return instance;
		}
	}

	private void Awake() {
		instance = this;
	}

	/// <summary>
	/// A reloaded game state is a restart, which LevelsManager reads from the root machine.
	/// </summary>
	public void Init(bool isReloaded) {
		Global.RootFMS.IsReloaded = isReloaded;

		LevelManager<InkMonkeyLevelScoreData> levelManager = LevelManager<InkMonkeyLevelScoreData>.Get();
		LevelsManager.Instance.SetupLevel(levelManager.GetCurrentWorld().index, levelManager.GetCurrentLevel().index);
	}

	/// <summary>
	/// The level's name stays in the top bar; the world and level title shows in the bottom bar
	/// until a monkey is touched.
	/// </summary>
	public void ShowLevelPreparation() {
		LevelManager<InkMonkeyLevelScoreData> levelManager = LevelManager<InkMonkeyLevelScoreData>.Get();

		TopBar.Instance.SetLevelName(levelManager.GetCurrentLevel().levelTitle);
		BottomBar.Instance.SetLevelTitle(levelManager.GetCurrentWorld().worldTitle + "\\n" + levelManager.GetCurrentLevel().levelTitle);
	}
}
