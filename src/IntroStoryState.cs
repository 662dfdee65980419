/*
 * Plays the story animation two seconds after Init while the soft track plays. A skip button grows
 * in after a delay and shrinks away shortly before the timed end. The scheduled timer, the skip
 * button and Escape all lead to EndAnimation, which moves on to the level selector.
 */
using UnityEngine;
using FMSMachine;
using Holoville.HOTween;

public class IntroStoryState : FMSState {

	public Animation historyAnim;

	public BaseButton skipButton;

	private float _timeBeforeStartAnim = 2f;

	private bool exited = false;

	void Awake(){

		// Starting transparent and at zero scale lets the tween in Init fade and grow the button
		// in.
		skipButton.Sprite.color = new Color(0,0,0,0);
		skipButton.Sprite.scale = Vector2.zero;
	}

	public override void Init ()
	{
		Global.SoundFxAudioManager.StopAllSounds();
		
		Global.SoundTrackAudioManager.FadeVolume("MainSoundTrack", 0f, 0.07f, true);

		if(Global.SoundTrackAudioManager.IsPlaying("SoftSoundTrack")) Global.SoundTrackAudioManager.FadeVolume("SoftSoundTrack", 0.5f, 0.05f, false);
		else Global.SoundTrackAudioManager.PlayAudio("SoftSoundTrack", true, 0.5f, 0f);

		Invoke ("StartAnim", _timeBeforeStartAnim);
		
		// Both timers count the clip length from when playback starts, two seconds after Init.
		Invoke ("EndAnimation", _timeBeforeStartAnim + historyAnim.GetClip("Default Take").length);
		// The skip button leaves six seconds before the timed end; a clip shorter than four seconds
		// hides it at once.
		Invoke ("HideSkipButton", _timeBeforeStartAnim + historyAnim.GetClip("Default Take").length - 6f);

		skipButton.OnTouch += HandleTouch;

		// After a 3 second delay the button turns opaque and reaches full size over 0.7 s. Commit
		// on each update pushes the tweened values to the exSprite.
		TweenParms parms = new TweenParms ().Prop ("color", Color.white)
			.Prop("scale", Vector2.one)
				.Ease (EaseType.EaseOutBack)
				.OnUpdate (delegate() {
			skipButton.Sprite.Commit();
		})
				.Delay (3);

		HOTween.To (skipButton.Sprite, 0.7f, parms);
	}

	void HideSkipButton(){
		skipButton.Disable ();

		TweenParms parms = new TweenParms ().Prop ("scale", Vector2.zero)
		    .OnUpdate (delegate() {
					skipButton.Sprite.Commit();
						})
			.Ease (EaseType.EaseInBack);

		HOTween.To (skipButton.Sprite, 0.5f, parms);
	}

	void HandleTouch(Touchable sender){
		EndAnimation ();
	}


	void StartAnim(){
		historyAnim.Play ();
	}

	void EndAnimation(){
		// The timer, the skip button and Escape can all arrive here; exited limits the fade and
		// state change to one run.
		if(!exited){
			exited = true;

			Global.SoundTrackAudioManager.FadeVolume("SoftSoundTrack", 0f, 0.05f, true);

			Root.ChangeState("LevelSelectorState", "Loader", false);
		}
	}

	void Update(){
		if (Input.GetKeyDown (KeyCode.Escape)) {
			EndAnimation();
		}
	}
}
