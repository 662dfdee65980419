/*
 * Runs the Android splash screen. Init fades the logo in and then asks the root machine for the
 * home state through the Loader. TransitionOut fades the logo away before reporting completion.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

public class AndroidIntroState : FMSMachine.FMSState {

    public exSprite logo;

    public override void Init() {
        logo.color = Color.clear;
        // Each color change is followed by Commit, here and in every tween callback, so the sprite
        // shows the current value.
        logo.Commit();
        logo.gameObject.transform.localScale = new Vector3(0.91f, 0.91f, 1f);
        TweenParms parms = new TweenParms().Prop("color", Color.white)
            .OnUpdate(delegate() {
                logo.Commit();
            })
            .Ease(EaseType.EaseOutBack)
            .OnComplete(delegate() {
                logo.Commit();
                // Home is requested 0.3 s after the 1 s fade-in ends, about 1.3 s after Init.
                Invoke("LoadHomeState", 0.3f);
            });
        HOTween.To(logo, 1f, parms);
    }

    protected override void TransitionOut(Action OnTransitionOutComplete) {
        TweenParms parms = new TweenParms().Prop("color", Color.clear)
            .OnUpdate(delegate() {
                logo.Commit();
            }).Ease(EaseType.EaseOutBack)
            .Delay(4f)
            .OnComplete(delegate() {
                OnTransitionOutComplete();
                logo.Commit();
            });
        // The 4 s delay plus the 2 s fade means the exit is reported about 6 s after TransitionOut
        // starts.
        HOTween.To(logo, 2f, parms);
    }

    private void LoadHomeState() {
        Root.ChangeState("HomeState", "Loader", false);
    }
}
