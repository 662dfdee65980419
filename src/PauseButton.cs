/*
 * Toggles the pause screen. The button shows the resume sprite when time is paused or about to
 * pause, and the pause sprite otherwise.
 */
using UnityEngine;

public class PauseButton : BaseButton
{		
	public override void InternalTouch()
	{		
		ScreensManager.Instance.ToggleScreen(ScreenType.PauseScreen);
		
		if(TimeManager.IsPaused || TimeManager.WillPause)
		{
			SetSprite("resumeButton");
		}
		else
		{
			SetSprite("pauseButton");
		}

		Global.SoundFxAudioManager.PlayOneShotAudio("ButtonPause", Vector3.one, 0.5f, false, 1);
		
		base.InternalTouch();
	}

	public void SetSprite(string name)
	{
		Sprite.SetSprite(Sprite.atlas, Sprite.atlas.GetIndexByName(name), false);
	}
}
