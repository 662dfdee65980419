/*
 * Pop-up for a chain combo. When it starts, it bursts its child particle emitter (skipped in low
 * performance mode) and plays the Chain sound. When the base animation completes, it waits 0.3 s,
 * fades and shrinks over 0.5 s, adds 10000 points and destroys itself.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class Chain : AbstractNotification
{
	private ParticleEmitter _emmiter;
	
	public Chain() : base() {}
	
	protected override void OnAwake()
	{
		_emmiter = gameObject.GetComponentInChildren<ParticleEmitter>();
		Type = ComboType.Chain;
		base.OnAwake();
	}
	
	protected override void OnNotifyComplete()
	{
		// With the exSprite optimization, the sprite's own scale and color are tweened. Otherwise
		// the transform shrinks while the sprite fades, and only the transform tween triggers
		// scoring.
		if(UseExSpriteScaleOptimization)
		{
			TweenParms tweenParams = new TweenParms()
				.Delay(0.3f)
				.Prop("color", new Color(1, 1, 1, 0))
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
			
			TweenParms tweenParams1 = new TweenParms()
				.Delay(0.3f)
				.Prop("color", new Color(1, 1, 1, 0))
				.Ease(EaseType.EaseInBack);

			HOTween.To(Sprite, 0.5f, tweenParams1);
		}
	}
	
	protected override void OnAnimateStart()
	{
		if(_emmiter && !Global.LOW_PERFORMANCE)
		{
			_emmiter.Emit();
		}
		
		Global.SoundFxAudioManager.PlayAudio("Chain");
		
		base.OnAnimateStart();
	}
	
	private void ComputePoint()
	{
		ScoreManager.Instance.AddPoints(10000);
		DestroyNotify();
	}
}
