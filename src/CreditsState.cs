/*
 * On entering credits, stops all sound effects and fades the main track out. It brings the soft
 * track to half volume, or starts it if it isn't already playing.
 */
using UnityEngine;

public class CreditsState : FMSMachine.FMSState {

    public override void Init() {
        Global.SoundFxAudioManager.StopAllSounds();
        Global.SoundTrackAudioManager.FadeVolume("MainSoundTrack", 0f, 0.07f, true);
        if (Global.SoundTrackAudioManager.IsPlaying("SoftSoundTrack")) {
            Global.SoundTrackAudioManager.FadeVolume("SoftSoundTrack", 0.5f, 0.05f, false);
        } else {
            Global.SoundTrackAudioManager.PlayAudio("SoftSoundTrack", true, 0.5f, 0f);
        }
        base.Init();
    }
}
