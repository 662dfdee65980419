/*
 * Enters gameplay by loading the current world's background and then initializing the gameplay
 * controller. On disposal it clears the active level and sets the levels manager's static instance
 * to null.
 */
using System;
using UnityEngine;

public class GameState : FMSMachine.FMSState {

	public override void Init ()
	{

        CreateBackground();
 
        GamePlayController.Instance.Init(IsReloaded);

        base.Init();
	}

    private void CreateBackground() {

        // Create background of game
        string fileName = "BackgroundGame" + LevelManager<InkMonkeyLevelScoreData>.Get().GetCurrentWorld().index;
        // World index 2, for example, loads "Game/States/Backgrounds/Game/BackgroundGame2", which
        // is then parented under this state.
        GameObject go = Instantiate(Resources.Load("Game/States/Backgrounds/Game/" + fileName)) as GameObject;
        go.transform.parent = gameObject.transform;
        go.name = go.name.Replace("(Clone)", string.Empty);
    }

    public override void Dispose() {

        LevelsManager.Instance.ClearActualLevel();
		LevelsManager.Instance = null;
        base.Dispose();
    }
}
