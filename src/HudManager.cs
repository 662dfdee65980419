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
	
	private bool _tza;
	private bool _enb;

	private Vector3 _tzp = new Vector3(0.0f, 0.0f, -100.0f);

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
		
		_tza = false;

		if(TailZoom != null)
		{
			TailZoom.transform.localScale = Vector3.zero;
		}

		// Tail zoom starts disabled on tablets and enabled on other devices.
		if(Global.IS_TABLET)
		{
			_enb = false;
		}
		else
		{
			_enb = true;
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
		if(!_enb || TailZoom == null)
			return;
		
		// Tweens only on a state change, so repeated calls don't restart the animation.
		if(!_tza)
		{
			HOTween.Kill(TailZoom.transform);

			HOTween.To(TailZoom.transform, 0.5f, 
				         new TweenParms()
						 .Prop("localScale", Vector3.one)
						 .Ease(EaseType.EaseOutBack));
		}

		_tza = true;
	}
	
	public void HideTailZoom()
	{
		if(TailZoom == null)
			return;
		
		if(_tza)
		{
			HOTween.Kill(TailZoom.transform);

			HOTween.To(TailZoom.transform, 0.5f, 
				         new TweenParms()
						 .Prop("localScale", Vector3.zero)
						 .Ease(EaseType.EaseInBack));
		}
		
		_tza = false;
	}

	public void SetTailZoomPosition(Vector3 pos)
	{
		if(TailZoom == null)
			return;
		
		_tzp.x = pos.x;
		_tzp.y = pos.y;
		
		// Keeps the zoom panel at its fixed z of -100 and takes only x and y from pos.
		TailZoom.transform.position = _tzp;
		
		Global.TailZoomCamera.transform.position = pos;
	}
	
	public void ToggleTailZoom()
	{
		if(TailZoom == null)
			return;
		
		// Toggles availability only. A zoom panel that is already showing stays open.
		_enb = !_enb;
	}
}
