/*
 * Text warning pop-up with no effect on the score. SetValue and SetColor write the message and the
 * top and bottom colors to its exSpriteFont, which OnAwake binds to the camera tagged
 * orthographic. After the base animation it waits 0.3 s, shrinks to zero over 0.3 s and destroys
 * itself.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class Warning : AbstractNotification
{
	private exSpriteFont _exFont;
	
	public Warning() : base() {}
	
	protected override void OnAwake()
	{
		Type = ComboType.Warning;
		_exFont = gameObject.GetComponent<exSpriteFont>();
		// OnAwake fails if no object carries the orthographic camera tag, because camera is read
		// from the lookup result.
		_exFont.renderCamera = GameObject.FindGameObjectWithTag(CameraType.ORTHOGRAPHIC).camera;
		base.OnAwake();
	}
	
	public void SetColor(Color topColor, Color bottomColor)
	{
		_exFont.botColor = bottomColor;
        _exFont.topColor = topColor;
	}
	
	public void SetValue(string message)
	{
		_exFont.text = message;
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
	
	/// <summary>
	/// This override only forwards to the base, so a warning starts with no sound or particles.
	/// </summary>
	protected override void OnAnimateStart()
	{
		base.OnAnimateStart();
	}
}
