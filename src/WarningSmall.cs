/*
 * Smaller text warning pop-up. The one-color SetColor paints the top, bottom and outline alike,
 * while the three-color form sets each separately, and GetSpriteFont exposes the font for other
 * edits. After the base animation it waits 0.3 s, then shrinks to zero over 0.3 s through the
 * sprite scale or the transform. It then destroys itself without touching the score.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class WarningSmall : AbstractNotification
{
	private exSpriteFont _exFont;
	
	public WarningSmall() : base() {}
	
	protected override void OnAwake()
	{
		Type = ComboType.WarningSmall;
		_exFont = gameObject.GetComponent<exSpriteFont>();
		// The camera comes from the object tagged orthographic, so awake fails if no such object
		// exists.
		_exFont.renderCamera = GameObject.FindGameObjectWithTag(CameraType.ORTHOGRAPHIC).camera;
		base.OnAwake();
	}
	public exSpriteFont GetSpriteFont()
	{
		return _exFont;
	}
	
	public void SetColor(Color color)
	{
		_exFont.outlineColor = color;
        _exFont.botColor = color;
        _exFont.topColor = color;
	}
	
	public void SetColor(Color topColor, Color bottomColor, Color outlineColor)
	{
		_exFont.outlineColor = outlineColor;
        _exFont.botColor = bottomColor;
        _exFont.topColor = topColor;
	}
	
	public void SetValue(string message)
	{
		_exFont.text = message;
	}
	
	protected override void OnNotifyComplete()
	{
		// The optimized path shrinks the exSprite's own scale, while the other path shrinks the
		// transform. Both paths end in DestroyNotify.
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
