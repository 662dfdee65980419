/*
 * Sets up the world selector. Each world button is initialised with the world whose index matches
 * its parsed id. The scroll gets one page per world, with one extra page in the free build, and
 * the music switches to the soft track.
 */
using UnityEngine;
using FMSMachine;

public class WorldSelectorState : FMSState {

	public WorldItemController[] worlds;

	public Scrollable scroll;

	public override void Init ()
	{
		// Resetting the level index makes LevelSelectorState open on page 0.
		Global.ACTIVE_LEVEL_INDEX = 0;

		GameObject obj = (GameObject.Instantiate(Resources.Load("Game/States/Backgrounds/Selector/Background0")) as GameObject);
		obj.transform.parent = this.gameObject.transform;


		foreach (WorldItemController world in worlds) {
			world.Init(LevelManager<InkMonkeyLevelScoreData>.Get().GetWorld(int.Parse(world.id)));

			// In the free build, a button whose id exceeds the world count is destroyed after its
			// Init has run.
			if (Global.IS_FREE_VERSION && int.Parse(world.id) > LevelManager<InkMonkeyLevelScoreData>.Get().GetAllWorlds().Length){
				GameObject.Destroy(world.gameObject);
			}
		}


		scroll.totalPage = LevelManager<InkMonkeyLevelScoreData>.Get().GetAllWorlds().Length;

		if (Global.IS_FREE_VERSION){
			scroll.totalPage ++;
		}

        scroll.Init();

		Global.SoundFxAudioManager.StopAllSounds();
		Global.SoundTrackAudioManager.FadeVolume("MainSoundTrack", 0f, 0.07f, true);

		if(Global.SoundTrackAudioManager.IsPlaying("SoftSoundTrack")) Global.SoundTrackAudioManager.FadeVolume("SoftSoundTrack", 0.5f, 0.05f, false);
		else Global.SoundTrackAudioManager.PlayAudio("SoftSoundTrack", true, 0.5f, 0f);


	}
}
