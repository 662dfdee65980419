/*
 * Super chain pop-up. When it starts, it bursts its particle emitter (unless low performance is
 * set) and plays the SuperChain sound. After the base animation it waits 0.3 s and shrinks to zero
 * over 0.5 s, using the exSprite scale or the transform. It then adds 30000 points and destroys
 * itself.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class SuperChain : AbstractNotification
{
	private ParticleEmitter _emmiter;
	
	public SuperChain() : base() {}
	
	protected override void OnAwake()
	{
		_emmiter = gameObject.GetComponentInChildren<ParticleEmitter>();
		Type = ComboType.SuperChain;
		base.OnAwake();
	}
	
	protected override void OnNotifyComplete()
	{
		// Only the tween that is started calls ComputePoint, so the points are added once on
		// either path.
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
	
	protected override void OnAnimateStart()
	{
		if(_emmiter && !Global.LOW_PERFORMANCE)
		{
			_emmiter.Emit();
		}
		
		Global.SoundFxAudioManager.PlayAudio("SuperChain");
		
		base.OnAnimateStart();
	}
	
	private void ComputePoint()
	{
		ScoreManager.Instance.AddPoints(30000);
		DestroyNotify();
	}
}
