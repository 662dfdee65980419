/*
 * Toggles whether the HUD's tail zoom may be shown.
 */
using UnityEngine;

public class TailZoomButton : BaseButton
{	
	public override void InternalTouch()
	{
		HudManager.Instance.ToggleTailZoom();
	
		base.InternalTouch();
	}	
}
