/*
 * A state machine of its own for the bonus ending. Start hides the skip button and places the
 * top-left anchor. Init switches the music and grows the button in after 3 s. A tap on the button
 * sends the root machine to the home state once.
 */
using UnityEngine;
using Holoville.HOTween;

public class FinalBonusState : FMSMachine.FMS {

    public BaseButton skipButton;
    public CreditsScroller creditsScroller;
    public GameObject TL;

    public bool exited;

    private void Start() {
        // Transparent and zero-scaled, so the Init tween can grow the button in from nothing.
        skipButton.Sprite.color = new Color(0, 0, 0, 0);
        skipButton.Sprite.scale = Vector2.zero;
        Vector3 pos = AlignmentManager.TL;
        // Pushes the anchor outward by the margin: with margin 10, a corner at (-5, 3) becomes
        // (-15, 13).
        pos.x -= AlignmentManager.Instance.interfaceMargin;
        pos.y += AlignmentManager.Instance.interfaceMargin;
        TL.transform.position = pos;
    }

    public override void Init() {
        base.Init();
        Global.SoundFxAudioManager.StopAllSounds();
        Global.SoundTrackAudioManager.FadeVolume("MainSoundTrack", 0f, 0.07f, true);
        if (Global.SoundTrackAudioManager.IsPlaying("SoftSoundTrack")) {
            Global.SoundTrackAudioManager.FadeVolume("SoftSoundTrack", 0.5f, 0.05f, false);
        } else {
            Global.SoundTrackAudioManager.PlayAudio("SoftSoundTrack", true, 0.5f, 0f);
        }
        skipButton.OnTouch += HandleTouch;

        TweenParms parms = new TweenParms().Prop("color", Color.white).Prop("scale", Vector2.one).Ease(EaseType.EaseOutBack)
           .OnUpdate(delegate() {
               skipButton.Sprite.Commit();
           }).Delay(3f);

        HOTween.To(skipButton.Sprite, 0.7f, parms);
    }

    private void HandleTouch(Touchable sender) {
        EndAnimation();
    }

    private void EndAnimation() {
        // exited means repeated taps request the home state only once.
        if (!exited) {
            exited = true;
            Root.ChangeState("HomeState", "Loader");
        }
    }
}
