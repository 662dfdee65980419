//This object deactivates a game object in low performance to boost FPS
using UnityEngine;

public class LowPerformanceBlocker : MonoBehaviour
{
	public bool DestroyThisObject = true; //destroy this object
	public bool DeactivateThisObject = true; //deactivate and hide this object

	void Awake ()
	{
		PerformTests();
	}
	
	void Start ()
	{
		// The check runs again in Start to catch LOW_PERFORMANCE being set after Awake.
		if(gameObject)
		{
			PerformTests();
		}
	}
	
	private void PerformTests ()
	{
		if(Global.LOW_PERFORMANCE)
		{
			if(DestroyThisObject)
			{
				Destroy(gameObject);
			}
			
			// Destroy is deferred to frame end, so the object is still hidden this frame.
			if(DeactivateThisObject)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
