/*
 * Plays the story ending clip with timed steps. Init switches the music and schedules three
 * things: the clip start, the skip button's hiding and the exit. It also grows the skip button in.
 * Tapping skip, pressing Escape or reaching the clip's end all lead to EndAnimation, which goes to
 * credits once and shows the rating alert. The exited flag is the only state these paths share.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class FinalState : FMSMachine.FMSState {
    
    public Animation historyAnim;
    public float timeAfterAnim;
    public float timeBeforeStartAnim;
    public BaseButton skipButton;

    private bool exited;
    private float _timeBeforeStartAnim = 2f;

    private void Awake() {
        // Hidden here so the Init tween grows the button from nothing after its 3 s delay.
        skipButton.Sprite.color = new Color(0, 0, 0, 0);
        skipButton.Sprite.scale = Vector2.zero;
    }

    public override void Init() {
        Global.SoundFxAudioManager.StopAllSounds();
        Global.SoundTrackAudioManager.FadeVolume("MainSoundTrack", 0f, 0.07f, true);
        if (Global.SoundTrackAudioManager.IsPlaying("SoftSoundTrack")) {
            Global.SoundTrackAudioManager.FadeVolume("SoftSoundTrack", 0.5f, 0.05f, false);
        } else {
            Global.SoundTrackAudioManager.PlayAudio("SoftSoundTrack", true, 0.5f, 0f);
        }
        // Timings count from Init. The clip starts at 2 s, the button appears at 3 s, it hides 6 s
        // before the clip ends, and the state exits when the clip ends. For example, a 30 s clip
        // hides the button at 26 s and exits at 32 s.
        base.Invoke("StartAnim", _timeBeforeStartAnim);
        base.Invoke("EndAnimation", _timeBeforeStartAnim + historyAnim.GetClip("Default Take").length);
        base.Invoke("HideSkipButton", _timeBeforeStartAnim + historyAnim.GetClip("Default Take").length - 6f);
        skipButton.OnTouch += HandleTouch;

        TweenParms parms = new TweenParms().Prop("color", Color.white).Prop("scale", Vector2.one).Ease(EaseType.EaseOutBack)
            .OnUpdate(delegate(){
                skipButton.Sprite.Commit();
            }).Delay(3f);

        HOTween.To(skipButton.Sprite, 0.7f, parms);
    }

    private void HideSkipButton() {
        
        // Disabled before shrinking, so it can't be tapped while it scales down to zero over 0.5
        // s.
        skipButton.Disable();
        TweenParms parms = new TweenParms().Prop("scale", Vector2.zero)
            .OnUpdate(delegate() {
                skipButton.Sprite.Commit();
            }).Ease(EaseType.EaseInBack);

        HOTween.To(skipButton.Sprite, 0.5f, parms);
    }

    private void HandleTouch(Touchable sender) {

        EndAnimation();
    }

    private void StartAnim() {
        historyAnim.Play();
    }

    private void EndAnimation() {
        // The scheduled exit still fires after a skip, and Escape can be pressed again, so this
        // flag limits the state change and alerts to one run.
        if (!exited) {
            exited = true;
            // The rating alert is shown now and again 2 s later through ShowAlert.
            Appirater.ShowRatingAlert();
            Root.ChangeState("CreditsState", "Loader");
            Invoke("ShowAlert", 2f);
        }
    }

    private void ShowAlert() {
        
        Appirater.ShowRatingAlert();
    }

    void Update() {
        // Escape, which Unity also reports for the Android back key, skips the ending just like
        // the button.
        if(Input.GetKeyDown(KeyCode.Escape)) {
            EndAnimation();
        }
    }
}
