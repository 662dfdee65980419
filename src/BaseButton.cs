/*
 * A touchable button that plays its sound and its ButtonAnimation when touched. It sets the base
 * class's touch delay to the animation's length. The sprite and animation components are looked up
 * lazily.
 */
using UnityEngine;

[RequireComponent(typeof(ButtonAnimation))]
public class BaseButton : Touchable {
  
    public ButtonAnimation btAnim;
    private exSprite sprite;

    public string soundName = "Button1";

    public exSprite Sprite {
        get {
            // Cached on first use, so callers can reach the sprite even before Awake runs.
            if (sprite == null) {
                sprite = gameObject.GetComponent<exSprite>();
            }
            return sprite;
        }
    }

    public override void Awake() {
        if (btAnim == null) {
            btAnim = gameObject.GetComponent<ButtonAnimation>();
        }
        if (sprite == null) {
            sprite = gameObject.GetComponent<exSprite>();
        }
        base.Awake();
    }

    public override void InternalTouch() {
        StartAnim();
        // delayEvent is set to the animation time before base.InternalTouch runs, so the base
        // handling sees that value.
        delayEvent = btAnim.AnimationTime;
        base.InternalTouch();
    }

    public virtual void StartAnim() {
        Global.SoundFxAudioManager.PlayOneShotAudio(soundName);
        // Awake may not have run yet, so the animation component is fetched here as well.
        if (btAnim == null) {
            btAnim = gameObject.GetComponent<ButtonAnimation>();
        }
        if (btAnim != null) {
            btAnim.PlayAnimation();
        }
    }
}
