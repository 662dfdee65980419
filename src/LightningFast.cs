/*
 * Lightning fast pop-up. When it starts, it bursts its particle emitter (unless low performance is
 * set) and plays its sound. After the base animation it waits 0.3 s, shrinks to zero over 0.5 s
 * and destroys itself without changing the score.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class LightningFast : AbstractNotification
{
	private ParticleEmitter _emmiter;
	
	public LightningFast() : base() {}
	
	protected override void OnAwake()
	{
		_emmiter = gameObject.GetComponentInChildren<ParticleEmitter>();
		Type = ComboType.LightningFast;
		base.OnAwake();
	}
	protected override void OnAnimateStart()
	{
		if(_emmiter && !Global.LOW_PERFORMANCE)
		{
			_emmiter.Emit();
		}
		
		Global.SoundFxAudioManager.PlayAudio("LightningFast");
		
		base.OnAnimateStart();
	}
	
	protected override void OnNotifyComplete()
	{
		// The optimized path tweens the exSprite scale, and the other path tweens the transform's
		// localScale; both end in ComputePoint.
		if(UseExSpriteScaleOptimization)
		{
			TweenParms tweenParams = new TweenParms()
				.Delay(0.3f)
				.Prop("scale", new Vector2(0, 0))
				.Ease(EaseType.EaseInBack)
				.OnComplete(ComputePoint);

			HOTween.To(Sprite, 0.5f, tweenParams);
		}
		else
		{
			TweenParms tweenParams = new TweenParms()
				.Delay(0.3f)
				.Prop("localScale", new Vector3(0, 0, 0))
				.Ease(EaseType.EaseInBack)
				.OnComplete(ComputePoint);

			HOTween.To(transform, 0.5f, tweenParams);
		}
	}
	
	private void ComputePoint()
	{
		DestroyNotify();
	}
}
