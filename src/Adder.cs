/*
 * Shows a point value as a notification. Instead of shrinking out, it flies to
 * TopBar.FIXEDPOSITION, and on arrival it adds its points to ScoreManager and destroys itself.
 */
using UnityEngine;
using System.Globalization;
using Holoville.HOTween;

public class Adder : AbstractNotification
{	
	private exSpriteFont _exFont;
	private int _points;

	protected override void OnAwake () 
	{	
		Type = ComboType.Adder;
		
		_exFont = gameObject.GetComponent<exSpriteFont>();
		_exFont.renderCamera = GameObject.FindGameObjectWithTag(CameraType.ORTHOGRAPHIC).camera;
			
		RotationOscillation = 10;
		ScaleXOscillation = 0.2f;
		ScaleYOscillation = 0.1f;
		Speed = 0.3f;
		
		base.OnAwake();
	}
	
	public void SetValue(int points)
	{
		_points = points;
		
		// "##,#" with en-US groups thousands with commas, so 12345 shows "12,345"; a value of 0
		// produces an empty string.
		_exFont.text = points.ToString("##,#", CultureInfo.GetCultureInfoByIetfLanguageTag("en-US"));		
	}
	
	protected override void OnNotifyComplete()
	{
		TweenParms parms = new TweenParms().Delay(0.2f).Prop("localPosition", TopBar.FIXEDPOSITION).Ease(EaseType.EaseInQuart).OnComplete(ComputePoint);
		HOTween.To(transform, 0.5f, parms);	
	}
	
	private void ComputePoint()
	{
		ScoreManager.Instance.AddPoints(_points);
		
		DestroyNotify();
	}
}
