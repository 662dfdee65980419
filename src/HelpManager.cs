/*
 * Shows a help image chosen by id as a modal panel. ShowHelpByID pauses game time and disables
 * top-bar buttons and touch input. It takes the sprite named by the id from the first atlas that
 * has it, slides the panel down from 900 units above its place and fades in the shadow; touch
 * input returns only when the slide ends. The button or the back key starts the exit: the panel
 * slides up, the shadow fades, and Destroy resumes time, re-enables buttons, runs callBack and
 * removes the object.
 */
using System;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class HelpManager : BaseMonoBehaviour
{			
	public int helpID;
	public exSprite target;
	public GameObject container;
	public exSprite shadow;	
	public BaseButton button;		
	public Action callBack;
	public exAtlas[] Atlases;
	
	private Vector3 _originalPosition;
	private int _atlasesAmount;
	private bool _exiting;
	
	public override void Awake()
	{
		base.Awake();
		
		_atlasesAmount = Atlases.Length;
		
		shadow.color = new Color(0, 0, 0, 0);
		
		shadow.renderCamera = Global.OrthographicCamera;
		shadow.Commit();
		
		// Home position taken once; both the slide-in and the slide-out are measured from it.
		_originalPosition = container.gameObject.transform.position;
		target.renderCamera = Global.OrthographicCamera;
	}
	
	public void ShowHelpByID(int helpID)
	{
		if(ScreensManager.Instance != null )
			ScreensManager.Instance.helpPopupIsActive = true;
		
		TimeManager.Pause();
		
		TopBar.Instance.DisableButtons();
		
		object[] objs = GetRespectiveAtlasAndIndex(helpID);
		exAtlas atlas = (exAtlas) objs[0];
		int index = (int) objs[1];
		
		if(atlas != null && index != -1)
		{
			target.SetSprite(atlas, index, false);
			target.Commit();
		}
		else
		{
			Debug.Log("ATLAS / INDEX NAO ENCONTRADO");
		}
		
		button.OnTouch += HandleTouch;
		
		TouchManager.Pause();
		
		// Stops any running slide so a repeated call restarts from above.
		HOTween.Kill(container.transform);
		
		container.transform.position = new Vector3(_originalPosition.x, _originalPosition.y + 900, _originalPosition.z);
		
		TweenParms parms = new TweenParms().Prop("position", _originalPosition).Ease(EaseType.EaseOutQuint).UpdateType(UpdateType.Update).Delay(0.8f).OnComplete(() => {
			// The later UpdateType call is the one that applies, so the tween runs even while game
			// time is paused.
			TouchManager.Resume();
		}).UpdateType(UpdateType.TimeScaleIndependentUpdate);		

		HOTween.To(container.transform, 0.5f, parms);

		TweenParms shadowParms = new TweenParms().Prop("color", Color.white).Ease(EaseType.EaseInOutQuint).UpdateType(UpdateType.Update).OnUpdate(() => {
			shadow.Commit();
		}).Delay(1.0f).UpdateType(UpdateType.TimeScaleIndependentUpdate);		

		HOTween.To(shadow, 0.4f, shadowParms);		
	}	
	
	private void HandleTouch(Touchable sender)
	{
		DoTransitionOut();		
	}
	
	private void DoTransitionOut()
	{		
		// Guards against starting the exit twice, for example from the button and the back key
		// together.
		if(_exiting)
			return;
		_exiting = true;
		
		TweenParms parms = new TweenParms().Prop("position", new Vector3(_originalPosition.x, _originalPosition.y + 900, _originalPosition.z)).Ease(EaseType.EaseInQuint).UpdateType(UpdateType.Update).OnComplete(() => {
			Destroy();
		}).UpdateType(UpdateType.TimeScaleIndependentUpdate);		

		HOTween.To(container.transform, 0.5f, parms);

		TweenParms shadowParms = new TweenParms().Prop("color", new Color(0, 0, 0, 0)).Ease(EaseType.EaseInOutQuint).UpdateType(UpdateType.Update).OnUpdate(() => {
			shadow.Commit();
		} ).Delay(0.2f).UpdateType(UpdateType.TimeScaleIndependentUpdate);		

		HOTween.To(shadow, 0.5f, shadowParms);		
	}
	
	public void Destroy()
	{
		TimeManager.Play();
		TopBar.Instance.EnableButtons();
		
		if(callBack != null)
			callBack();
				
		if(ScreensManager.Instance != null )
			ScreensManager.Instance.helpPopupIsActive = false;
		
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Returns the atlas and index as an object pair. When no atlas has the sprite, the pair is
	/// null and -1.
	/// </summary>
	private object[] GetRespectiveAtlasAndIndex(int helpID)
	{
		int index = -1;
		exAtlas atlas = null;
		
		for(int i = 0; i < _atlasesAmount; i++)
		{
			// Sprites are looked up by the id written as text.
			index = Atlases[i].GetIndexByName(helpID.ToString());
			
			if(index != -1)
			{
				atlas = Atlases[i];
				
				break;
			}
		}
		
		return new object[] { atlas, index };
	}
		
	private void Update () 
	{		
		// The back key dismisses the panel as well as the button, once the slide-in has ended.
		if(Input.GetKeyDown(KeyCode.Escape) && !TouchManager.IsPaused)
		{
			DoTransitionOut();
		}
	}
}
