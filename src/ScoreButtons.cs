/*
 * Subscribes the score screen buttons at Awake and dispatches their touches by id. Home and List
 * toggle the pause and change state, and Next sets up the next level only if one exists. Other ids
 * are ignored.
 */
using UnityEngine;

public class ScoreButtons : MonoBehaviour {

    public BaseButton[] buttons;

    void Awake() {
		foreach(BaseButton b in buttons){
			Debug.Log("button");
			b.OnTouch += HandleButtonOnTouch;
		}
    }

    void HandleButtonOnTouch (Touchable sender){
		var levelsManager = LevelsManager.Instance;
		switch(sender.id){
		case "Home":
			TimeManager.TogglePause();
			Global.RootFMS.ChangeState("HomeState","Loader");
			break;
		case "List":
			TimeManager.TogglePause();
			Global.RootFMS.ChangeState("LevelSelectorState","Loader");
			break;
		case "Next":
			if (levelsManager.HasNextLevel()) {
				levelsManager.SetupNextLevel();
			}
			break;
		}
	}
}
