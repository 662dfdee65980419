/*
 * Pop-up that shows a score multiplier; for example, SetValue(2.5f) displays "2.5X". When it
 * starts, it switches on every child particle emitter (unless low performance is set) and plays a
 * sound. Once the base animation completes, it tweens to 200 units above TopBar.FIXEDPOSITION,
 * multiplies the score and destroys itself.
 */
using UnityEngine;
using System;
using Holoville.HOTween;


public class BestPath : AbstractNotification
{
	private exSpriteFont _exFont;
	private ParticleEmitter[] _emmiters;
	private float _multiplyFactor;
	
	public BestPath() : base() {}
	
	protected override void OnAwake()
	{
		Type = ComboType.BestPath;
		_emmiters = gameObject.GetComponentsInChildren<ParticleEmitter>();
		_exFont = gameObject.GetComponentInChildren<exSpriteFont>();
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
	}
	
	protected override void OnNotifyComplete()
	{
		TweenParms tweenParams = new TweenParms()
			.Delay(0.5f)
			.Prop("localPosition", new Vector3(TopBar.FIXEDPOSITION.x, TopBar.FIXEDPOSITION.y + 200, TopBar.FIXEDPOSITION.z))
			.Ease(EaseType.EaseInBack)
			.OnComplete(ComputePoint);

		HOTween.To(transform, 0.9f, tweenParams);

	}

	protected override void OnAnimateStart()
	{
		// For infinite, NaN or values below 0.001 the text is left as it is, so a factor of 0
		// keeps the prefab's text. N1 gives one decimal, so 2.46 shows as "2.5X".
		if(!Single.IsInfinity(_multiplyFactor) && !Single.IsNaN(_multiplyFactor) && _multiplyFactor >= 0.001f)
		{
			_exFont.text = String.Concat(_multiplyFactor.ToString("N1"), "X");
		}
		
		if(_emmiters != null && _emmiters.Length > 0 && !Global.LOW_PERFORMANCE)
		{
			int length = _emmiters.Length;
			// Emitters are switched into continuous emission with emit = true rather than firing a
			// single burst.
			for(int i = 0; i < length; i++)
			{
				_emmiters[i].emit = true;
			}
		}
		
		Global.SoundFxAudioManager.PlayAudio("BestPath");
		
		base.OnAnimateStart();
	}
	
	private void ComputePoint()
	{
		if(!Single.IsInfinity(_multiplyFactor))
		{
			ScoreManager.Instance.MultiplyPoints(_multiplyFactor);
		}
		DestroyNotify();
	}
}
