/*
 * Game over pop-up with no effect on the score. After the base animation it waits 0.3 s, then
 * shrinks to zero over 0.3 s and destroys itself. The shrink tweens the exSprite scale when that
 * optimization is on, and the transform otherwise.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class GameOver : AbstractNotification
{
	public GameOver() : base() {}
	
	protected override void OnAwake()
	{
		Type = ComboType.GameOver;
		base.OnAwake();
	}
	
	protected override void OnNotifyComplete()
	{
		if(UseExSpriteScaleOptimization)
		{
			TweenParms tweenParams = new TweenParms()
				.Delay(0.3f)
				.Prop("scale", new Vector2(0, 0))
				.Ease(EaseType.EaseInBack)
				.OnComplete(DestroyNotify);

			HOTween.To(Sprite, 0.3f, tweenParams);
		}
		else
		{
			TweenParms tweenParams = new TweenParms()
				.Delay(0.3f)
				.Prop("localScale", new Vector3(0, 0, 0))
				.Ease(EaseType.EaseInBack)
				.OnComplete(DestroyNotify);

			HOTween.To(transform, 0.3f, tweenParams);
		}
	}
}
