/*
 * A tap sets up the next level through LevelsManager.
 */
using UnityEngine;

public class NextLevelButton : TapButton
{		
	public override void TapAction()
	{	
		LevelsManager.Instance.SetupNextLevel();
	}
}
