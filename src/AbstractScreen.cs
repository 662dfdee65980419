/*
 * Base class for Unity screen components. TransitionIn and TransitionOut set IsActive and hand off
 * to overridable hooks, and the base hooks pause TouchManager input. Subclasses call
 * OnTransitionInComplete or OnTransitionOutComplete when their animation ends, which resumes
 * input.
 */
using System;
using UnityEngine;

public class AbstractScreen : MonoBehaviour
{	
	
	public ScreenType Type;
	public bool IsActive;
	
	public AbstractScreen () : base ()
	{
		
	}
	
	void Awake()
	{
		OnAwake();
	}
	
	protected virtual void OnAwake()
	{
		
	}
	
	public void TransitionOut(Action callback = null)
	{
		OnTransitionOut(callback);
		IsActive = false;
	}
	
	/// <summary>
	/// The base version runs the callback at once. Overrides can hold it back until their own
	/// animation finishes.
	/// </summary>
	protected virtual void OnTransitionOut(Action callback = null)
	{
		TouchManager.Pause();
		if(callback != null)
			callback();
	}
	
	
	public void TransitionIn()
	{
		IsActive = true;
		OnTransitionIn();
	}
	
	protected virtual void OnTransitionIn()
	{
		TouchManager.Pause();
	}
	
	protected virtual void OnTransitionInComplete()
	{
		TouchManager.Resume();
	}
	
	protected virtual void OnTransitionOutComplete()
	{
		TouchManager.Resume();
	}
	
	public virtual void EnableButtons()
	{
		
	}
	
	public virtual void DisableButtons()
	{
		
	}
}
