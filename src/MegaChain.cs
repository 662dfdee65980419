/*
 * Mega chain pop-up. When it starts, it bursts its particle emitter (unless low performance is
 * set) and plays the BestPath sound. After the base animation it waits 0.3 s and shrinks to zero
 * over 0.5 s, using the exSprite scale or the transform. It then adds 100000 points and destroys
 * itself.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class MegaChain : AbstractNotification
{
	private ParticleEmitter _emmiter;
	
	public MegaChain() : base() {}
	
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
		
		Global.SoundFxAudioManager.PlayAudio("BestPath");
		base.OnAnimateStart();
	}
	
	protected override void OnNotifyComplete()
	{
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
		ScoreManager.Instance.AddPoints(100000);
		DestroyNotify();
	}
}
