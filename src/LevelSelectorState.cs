/*
 * Sets up the level selector: loads the background prefab for the current world, builds the level
 * grid, switches the music to the soft track and jumps the scroll to the active level's page.
 */
using UnityEngine;
using FMSMachine;

public class LevelSelectorState : FMSState {

	public LevelsController controller;

	public override void Init ()
	{

		GameObject obj = (GameObject.Instantiate(Resources.Load("Game/States/Backgrounds/Selector/Background"+LevelManager<InkMonkeyLevelScoreData>.Get().GetCurrentWorld().index)) as GameObject);
		obj.transform.parent = this.gameObject.transform;

		controller.Init (this);

		Global.SoundFxAudioManager.StopAllSounds();
		Global.SoundTrackAudioManager.FadeVolume("MainSoundTrack", 0f, 0.07f, true);

		if(Global.SoundTrackAudioManager.IsPlaying("SoftSoundTrack")) Global.SoundTrackAudioManager.FadeVolume("SoftSoundTrack", 0.5f, 0.05f, false);
		else Global.SoundTrackAudioManager.PlayAudio("SoftSoundTrack", true, 0.5f, 0f);


		// Six levels fit on a page, matching LevelsController's 2 by 3 grid, and indexes up to 5
		// always open page 0. This runs after controller.Init because that call initialises the
		// scroll that ActivePage depends on.
		int activePage = Mathf.CeilToInt (Global.ACTIVE_LEVEL_INDEX/6);

		if (Global.ACTIVE_LEVEL_INDEX <= 5)
			activePage = 0;

		controller.scroll.ActivePage(activePage, false);
	}
}
