/*
 * Toggles the help screen and switches the pause button back to its pause sprite.
 */
using UnityEngine;

public class HelpButton : BaseButton
{		
	public override void InternalTouch()
	{			
		ScreensManager.Instance.ToggleScreen(ScreenType.HelpScreen);
		HudManager.Instance.PauseBtn.GetComponent<PauseButton>().SetSprite("pauseButton");
		
		base.InternalTouch();
	}
}
