/*
 * A singleton holding HUD objects. It shows or hides the top and bottom bars and manages the tail
 * zoom panel, which pops in and out with scale tweens. Tail zoom starts disabled on tablets;
 * ToggleTailZoom flips it, and ShowTailZoom does nothing while it is disabled.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class HudManager : MonoBehaviour 
{
	public GameObject TopBar;
	public GameObject BottomBar;
	public GameObject PauseBtn;
	public GameObject RestartBtn;
	public GameObject HelpBtn;
	public GameObject TailZoom;

	private static HudManager _instance;
	
	private bool _tailZoomShown;
	private bool _tailZoomEnabled;

	/// <summary>
	/// z stays at -100; SetTailZoomPosition copies only x and y into it.
	/// </summary>
	private Vector3 _tailZoomPosition = new Vector3(0.0f, 0.0f, -100.0f);

	public static HudManager Instance
	{
		get
		{ 
			return _instance;
		}
	}
	
	private void Awake()
	{
		_instance = this;
		
		_tailZoomShown = false;

		if(TailZoom != null)
		{
			TailZoom.transform.localScale = Vector3.zero;
		}

		if(Global.IS_TABLET)
		{
			_tailZoomEnabled = false;
		}
		else
		{
			_tailZoomEnabled = true;
		}
	}
	
	public void Show()
	{
		this.TopBar.SetActive(true);
		this.BottomBar.SetActive(true);
	}
	
	public void Hide()
	{
		this.TopBar.SetActive(false);
		this.BottomBar.SetActive(false);
		
		HideTailZoom();
	}
	
	public void ShowTailZoom()
	{
		if(!_tailZoomEnabled || TailZoom == null)
			return;
		
		// Tweens only when the state changes, so repeated calls do not restart the pop-in.
		if(!_tailZoomShown)
		{
			HOTween.Kill(TailZoom.transform);

			HOTween.To(TailZoom.transform, 0.5f, 
				         new TweenParms()
						 .Prop("localScale", Vector3.one)
						 .Ease(EaseType.EaseOutBack));
		}

		_tailZoomShown = true;
	}
	
	public void HideTailZoom()
	{
		if(TailZoom == null)
			return;
		
		if(_tailZoomShown)
		{
			HOTween.Kill(TailZoom.transform);

			HOTween.To(TailZoom.transform, 0.5f, 
				         new TweenParms()
						 .Prop("localScale", Vector3.zero)
						 .Ease(EaseType.EaseInBack));
		}
		
		_tailZoomShown = false;
	}

	public void SetTailZoomPosition(Vector3 pos)
	{
		if(TailZoom == null)
			return;
		
		_tailZoomPosition.x = pos.x;
		_tailZoomPosition.y = pos.y;
		
		TailZoom.transform.position = _tailZoomPosition;
		
		// The zoom camera takes the full position, including its z.
		Global.TailZoomCamera.transform.position = pos;
	}
	
	public void ToggleTailZoom()
	{
		if(TailZoom == null)
			return;
		
		_tailZoomEnabled = !_tailZoomEnabled;
	}
}
