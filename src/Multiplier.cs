/*
 * Multiplier pop-up whose SetValue stores the factor and, when it is finite and at least 0.001,
 * shows it with one decimal and an X; for example, 1.5 gives "1.5X". After the base animation it
 * flies to TopBar.FIXEDPOSITION and multiplies the score unless the factor is infinite. It then
 * plays Count1 or Count2 and destroys itself.
 */
using UnityEngine;
using System;
using Holoville.HOTween;

public class Multiplier : AbstractNotification
{
	private exSpriteFont _exFont;
	/// <summary>
	/// The default of 1 means a pop-up shown without SetValue scores as an unchanged multiply.
	/// </summary>
	private float _multiplyFactor = 1;
	
	public Multiplier() : base() {}
	
	protected override void OnAwake()
	{
		Type = ComboType.Multiplier;
		_exFont = gameObject.GetComponent<exSpriteFont>();
		_exFont.renderCamera = GameObject.FindGameObjectWithTag(CameraType.ORTHOGRAPHIC).camera;
		RotationOscillation = 10;
		ScaleXOscillation = 0.2f;
		ScaleYOscillation = 0.1f;
		Speed = 0.3f;
		base.OnAwake();
	}
	
	public void SetValue(float multiplyFactor)
	{
		_multiplyFactor = multiplyFactor;
		if(!Single.IsInfinity(_multiplyFactor) && !Single.IsNaN(_multiplyFactor) && _multiplyFactor >= 0.001f)
		{
			_exFont.text = String.Concat(_multiplyFactor.ToString("N1"), "X");
		}
	}
	
	protected override void OnNotifyComplete()
	{
		TweenParms tweenParams = new TweenParms()
			.Delay(0.2f)
			.Prop("localPosition", TopBar.FIXEDPOSITION)
			.Ease(EaseType.EaseInQuart)
			.OnComplete(ComputePoint);

		HOTween.To(transform, 0.5f, tweenParams);
	}
	
	private void ComputePoint()
	{
		if(!Single.IsInfinity(_multiplyFactor))
		{
			ScoreManager.Instance.MultiplyPoints(_multiplyFactor);
		}
		// Random.Range with int bounds excludes the maximum, so the clip name ends in 1 or 2.
		Global.SoundFxAudioManager.PlayOneShotAudio(String.Concat("Count",UnityEngine.Random.Range(1,3).ToString()), Vector3.zero, 0.6f, false,1f);
		DestroyNotify();
	}
}
