/*
 * Runs a one-shot modal confirm/cancel box that scales in, runs a caller-supplied callback for the
 * pressed button, then scales out and destroys its own GameObject. ShowConfirmation stores the
 * callbacks and starts the grow tween, and the buttons are only enabled when that tween completes.
 * A touch on a button calls HandleTouch, which runs the matching callback and then
 * HideConfirmation. The _inTransition flag is shared by all three: while it is set, touches, shows
 * and hides are all ignored. Because the box destroys itself, each instance serves one
 * confirmation.
 */
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class ConfirmationBox : MonoBehaviour 
{
    public const string TAG = "ConfirmationBox";
    
    public BaseButton confirmButton;
    public BaseButton cancelButton;
    public exSpriteFont messageField;
    
    private Action _confirmCallBack;
    private Action _cancelCallBack;
	
    private bool _alertMode;
	
	private bool _inTransition;
	
    /// <summary>
    /// The box starts invisible at zero scale with both buttons disabled, so nothing can be pressed
    /// before it is shown.
    /// </summary>
    void Awake ()
    {
		_inTransition = false;
        transform.localScale = Vector3.zero;
        
        confirmButton.OnTouch += HandleTouch;
        confirmButton.Disable();
        
        cancelButton.OnTouch += HandleTouch;
        cancelButton.Disable();
    }
    
    public void HandleTouch (Touchable sender)
    {
		//if box is in transition, touches are not handled
		if(_inTransition)
		{
			return;
		}
		
        // Only the ids "confirm" and "cancel" are handled; any other sender is ignored.
        switch(sender.id)
        {
        case "confirm":
            if(_confirmCallBack != null)
            {
                // The callback runs before the hide tween starts, so it executes while the box is
                // still on screen.
                _confirmCallBack();
            }
            
            HideConfirmation();
            break;

        case "cancel":
            if(_cancelCallBack != null)
            {
                _cancelCallBack();
            }
            
            HideConfirmation();
            break;
        }
    }
    
    public void ShowConfirmation (string message, Action confirmCallBack, Action cancelCallBack, bool alertMode)
    {
		//if box is in transition, it cannot be called
		if(_inTransition)
		{
			return;
		}
		
		// This stays set until the grow tween finishes, blocking early taps and a second show.
		_inTransition = true;
		
        _alertMode = alertMode;
        
        //setup buttons positions
        if(_alertMode)
        {
            var pos = confirmButton.transform.localPosition;
            pos.x = 0;
            confirmButton.transform.localPosition = pos;
            
            cancelButton.gameObject.SetActive(false);
        }
        
        //message
        messageField.text = message;
        messageField.Commit();
        
        _confirmCallBack = confirmCallBack;
        _cancelCallBack = cancelCallBack;
        
        //tween in
        HOTween.To (transform, 0.5f, new TweenParms()
                    .Prop ("localScale", Vector3.one)
                    .Ease (EaseType.EaseOutBack)
                    .OnComplete (onTransitionInComplete)
                    .UpdateType (UpdateType.TimeScaleIndependentUpdate));
					
		//play impact sound
		Global.SoundFxAudioManager.PlayOneShotAudio("AlertButton1",Vector3.zero,0.5f,false,1.0f);
    }
    
    public void HideConfirmation ()
    {
		//if box is in transition, it cannot be called
		if(_inTransition)
		{
			return;
		}
		
		// This is never cleared, because the object is destroyed at the end of the tween, so later
		// touches are ignored.
		_inTransition = true;
        
        //kill existing tweens
        HOTween.Kill(transform);
        
        //tween out
        HOTween.To (transform, 0.5f, new TweenParms()
                    .Prop ("localScale", Vector3.zero)
                    .Ease (EaseType.EaseInBack)
                    .OnComplete (onTransitionOutComplete)
                    .UpdateType (UpdateType.TimeScaleIndependentUpdate));
    }
    
    private void onTransitionInComplete ()
    {
		_inTransition = false;
		
        confirmButton.Enable();
        cancelButton.Enable();
    }
    
    private void onTransitionOutComplete ()
    {
        Destroy (gameObject);
    }
}
