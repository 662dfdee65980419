/*
 * Resumes time, then reloads through Global.RootFMS.
 */
using UnityEngine;

public class RestartButton : BaseButton
{			
	public override void InternalTouch()
	{
		TimeManager.Play();
		Global.RootFMS.Reload();
		
		base.InternalTouch();
	}
}
