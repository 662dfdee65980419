using UnityEngine;

//this object was created to syncronize all particle animations
public class DeltaClock : MonoBehaviour 
{	
	static DeltaClock _instance;
	
	float _clockTime = 0;
	
	void Awake ()
	{
		_instance = this;
	}
	
	static public DeltaClock instance
	{
		get
		{
			return _instance;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Sums scaled frame time while enabled, so it stops when timeScale is zero.
		_clockTime += Time.deltaTime;
	}
	
	public float ClockTime
	{
		get
		{
			return _clockTime;
		}
	}
}
