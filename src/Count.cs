/*
 * Pop-up that shows a number or a line of text. SetValue(int) shows the points and sets the coin
 * pitch, and a negative value turns red with no outline or thunder. On completion a number flies
 * to TopBar.FIXEDPOSITION, adds its points and plays a coin sound for positive values.
 * SetValue(string) hides the thunder and lets the base completion run instead, so no points are
 * added.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class Count : AbstractNotification
{
	public GameObject thunder;
	
	private exSpriteFont _exFont;
	private int _points;
	private bool _isStringField = false;
	private float _pitch = 1f;
	
	public Count() : base() {}
	
	// Use this for initialization
	protected override void OnAwake()
	{
		Type = ComboType.Count;
		_exFont = gameObject.GetComponent<exSpriteFont>();
		_exFont.renderCamera = Cam;
		RotationOscillation = 10;
		ScaleXOscillation = 0.2f;
		ScaleYOscillation = 0.1f;
		Speed = 0.3f;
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
	
	public void SetValue(string value)
	{
		_exFont.text = value;
		// This flag sends OnNotifyComplete down the base path, which skips the score fly-to.
		_isStringField = true;
		thunder.renderer.enabled = false;
	}
	
	public void SetValue(int value)
	{
		_points = value;
		_exFont.text = _points.ToString();
		// Pitch starts at 1 and rises twice as fast as the returned share; for example, 0.25 gives
		// 1 + 0.25 * 2 = 1.5.
		_pitch = 1f + ItemsManager.Instance.GetPercentGrabbedRightPerInteraction() * 2f;
		
		if(value < 0)
		{
			thunder.renderer.enabled = false;
			_exFont.topColor = Colors.Instance.RED;
			_exFont.botColor = Colors.Instance.RED;
			_exFont.useOutline = false;
		}
	}
	
	protected override void OnNotifyComplete()
	{
		if(!_isStringField)
		{
			TweenParms tweenParams = new TweenParms()
				.Delay(0.1f)
				.Prop("localPosition", TopBar.FIXEDPOSITION)
				.Ease(EaseType.EaseInQuart)
				.OnComplete(ComputePoint);

			HOTween.To(transform, 0.5f, tweenParams);
		}
		else
		{
			base.OnNotifyComplete();
		}
	}
	
	private void ComputePoint()
	{
		ScoreManager.Instance.AddPoints(_points);
		// Zero or negative points still reach AddPoints, but they play no coin sound.
		if(_points > 0 && !Global.LOW_PERFORMANCE)
		{
			Global.SoundFxAudioManager.PlayOneShotAudio("Coin", Vector3.zero, 0.6f, false,_pitch);
		}
		DestroyNotify();
	}
}
