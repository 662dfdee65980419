/*
 * Transition loader for the root state machine. TransitionIn fades its image to white and
 * TransitionOut fades it out. Both do so only for the intro, Android intro and final bonus states,
 * or in low performance mode; otherwise they finish at once. TransitionIn records the state name
 * that TransitionOut reuses, so In must run first.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

public class Loader : FMSMachine.FMSLoader {

    public exSprite img;
    private bool animating;
    private string stateName;

    private void Awake() {
        img.color = Color.black;
    }

    public override void TransitionIn(Action OnTransitionInComplete) {
        // While animating is true, further calls are ignored and their completion callbacks never
        // run.
        if (!animating) {
            animating = true;
            string activeState = Global.RootFMS.GetActiveState().ToString();
            // ToString on the state gives "name (Type)", so "IntroState(Clone) (IntroState)"
            // becomes "IntroState(IntroState)", the form compared below.
            stateName = activeState.Replace("(Clone) ", string.Empty);

            if (Global.LOW_PERFORMANCE || stateName == "IntroState(IntroState)" || stateName == "AndroidIntroState(AndroidIntroState)" || stateName == "FinalBonusState(FinalBonusState)") {
                TweenParms parms = new TweenParms()
                    .Prop("color", Color.white)
                    .UpdateType(UpdateType.TimeScaleIndependentUpdate)
                    .OnComplete(delegate() {
                    animating = false;
                    OnTransitionInComplete();
                });
                // The tween ignores Time.timeScale, so it runs even while the game is paused.
                HOTween.To(img, 0.5f, parms);
            } else {
                animating = false;
                OnTransitionInComplete();
            }
        }
    }

    public override void TransitionOut(Action OnTransitionOutComplete) {
        if (!animating) {
            animating = true;
            if (Global.LOW_PERFORMANCE || stateName == "IntroState(IntroState)" || stateName == "AndroidIntroState(AndroidIntroState)" || stateName == "FinalBonusState(FinalBonusState)") {
                TweenParms parms = new TweenParms()
                .Delay(1f)
                .Prop("color", Tools.Int2FloatColor(255, 255, 255, 0))
                .OnComplete(delegate() {
                    OnTransitionOutComplete();
                })
                .UpdateType(UpdateType.TimeScaleIndependentUpdate);
                // Starts 1 s after the call and lasts 0.7 s, and it also ignores the time scale.
                HOTween.To(img, 0.7f, parms);
            } else {
                OnTransitionOutComplete();
            }
        }
    }
}
