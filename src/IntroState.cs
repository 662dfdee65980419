/*
 * Plays the intro movie full screen on black, cancellable by any input, then switches to HomeState
 * after a 0.3 second Invoke.
 */
using UnityEngine;
using FMSMachine;

public class IntroState : FMSState {

	public string introFile = "intro_full.mp4";

	public override void Init ()
	{
		Handheld.PlayFullScreenMovie (introFile, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.None);

		Invoke ("LoadHomeState", 0.3f);
	}

	void LoadHomeState(){
		Root.ChangeState("HomeState", "Loader", false);
	}
}
