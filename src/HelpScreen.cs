/*
 * Tutorial help screen that slides a container of pages down into view behind a fading shadow, and
 * back up when its close button toggles it. On awake it caches the container's HelpScreenImage
 * children. Each transition in masks pages beyond the last tutorial viewed, reopens the scroller
 * on that page, and keeps touch paused until the slide ends. Transition out tears down the
 * scroller, kills running tweens and reverses both animations.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

public class HelpScreen : AbstractScreen {
	
	public Scrollable scroll;
	public BaseButton closeButton;
	
	private Vector3 originalPosition;
	public GameObject container;
	public exSprite shadow;
	
	private Action backCallback;
	public exAtlas[] Atlases;
	private HelpScreenImage[] _imgs;
	private int _imageCount;
	
	public HelpScreen () : base ()
	{
		
	}
	
	public void Init(int helpId)
	{
	
	}
	
	protected override void OnAwake()
	{
		Type = ScreenType.HelpScreen;
		base.OnAwake();
		
		closeButton.OnTouch += HandleTouch;
		originalPosition = container.transform.position;
		// z is forced to -170 before the container is parked 900 units to the right, where it
		// stays out of view until the first transition in.
		originalPosition.z = -170;
		container.transform.position = new Vector3(originalPosition.x + 900, originalPosition.y, originalPosition.z);
		_imgs = container.GetComponentsInChildren<HelpScreenImage>();
		_imageCount = _imgs.Length;
		
	}
	
	public void SetBackCallback(Action callback)
	{
		backCallback = callback;
	}
	
	protected override void OnTransitionIn()
	{
		for(int i = 0; i < _imageCount; i++)
		{
			// Images past the stored index get the "hidden" frame; with a value of 2, images 3 and
			// above are masked. Images at or below that index are not reset here.
			if(i>BasePlayerPreference<JaltaNiaPreference>.Get().LastTutorialViewed)
			{
				_imgs[i].SetImageFromAtlas(Atlases[0], "hidden");
			}
		}
		
		shadow.color = new Color(0f, 0f, 0f, 0f);
		container.transform.localPosition = new Vector3(0, 978, 0);
		scroll.Init();
		scroll.ActivePage(BasePlayerPreference<JaltaNiaPreference>.Get().LastTutorialViewed,false);
		
		
		// Both tweens use time-scale-independent updates, so they still run while Time.timeScale
		// is zero.
		TweenParms tweenParams = new TweenParms()
		.Prop("localPosition", Vector3.zero)
		.Ease(EaseType.EaseOutQuint)
		.UpdateType(UpdateType.TimeScaleIndependentUpdate)
		.Delay(0.2f)
		.OnComplete(delegate {
						OnTransitionInComplete();
						
						
						});
		HOTween.To(container.transform, 0.5f, tweenParams);
		TweenParms shadowParams = new TweenParms()
		.Prop("color", Color.white)
		.Ease(EaseType.EaseOutQuint)
		.UpdateType(UpdateType.TimeScaleIndependentUpdate)
		.OnUpdate(delegate(TweenEvent p_callbackData) {
			// The exSprite needs Commit on every step to show the tweened color.
			shadow.Commit();
		})
		.OnComplete(delegate {
				shadow.Commit();
				});
		
		HOTween.To(shadow, 0.4f, shadowParams);
		base.OnTransitionIn();
	}
	
	protected override void OnTransitionOut(Action callback)
	{
		scroll.Destroy();
		TweenParms shadowParams = new TweenParms()
		.Prop("color", Color.clear)
		.Ease(EaseType.EaseInQuint)
		.UpdateType(UpdateType.TimeScaleIndependentUpdate)
		.OnUpdate(delegate(TweenEvent p_callbackData) {
			shadow.Commit();
		});
		
		// Killing the running tweens first stops a transition in that is still playing from
		// fighting the exit tweens.
		HOTween.Kill(shadow);
		HOTween.To(shadow, 0.5f, shadowParams);
		
		TweenParms positionParams = new TweenParms()
		.Prop("localPosition", new Vector3(0, 978, 0))
		.UpdateType(UpdateType.TimeScaleIndependentUpdate)
		.Ease(EaseType.EaseInQuint)
		.OnComplete(delegate { 
								OnTransitionOutComplete(); 
								if(callback!=null)callback(); 
								});
		HOTween.Kill(container.transform);
		HOTween.To(container.transform, 0.5f, positionParams);
		
		// The base call gets no callback, so the caller's callback fires only after the slide out
		// completes.
		base.OnTransitionOut();
	}
	
	private void HandleTouch (Touchable sender)
	{
		ScreensManager.Instance.ToggleScreen(Type);
	}	
	
	
}
