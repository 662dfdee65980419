using System.Collections.Generic;
using UnityEngine;

public class PerformanceTest : MonoBehaviour 
{	
	// Use this for initialization
	void Start ()
	{
		const int Size = 500000;
		ushort[] shortArray = new ushort[Size];
		float t = Time.realtimeSinceStartup;
		int r = 0;
		for (int i=0; i<Size; ++i)
		{
			r += shortArray[i];
		}
		Debug.Log("    ushort[]: " + (Time.realtimeSinceStartup-t));
		
		List<ushort> shortIntList = new List<ushort>(Size);
		for (int i=0; i<Size; ++i)
		{
			shortIntList.Add(0);
		}
		// The list is filled before the clock restarts, so only the indexed reads are timed, the
		// same work as the array loop.
		t = Time.realtimeSinceStartup;
		r = 0;
		for (int i=0; i<Size; ++i)
		{
			r += shortIntList[i];
		}
		Debug.Log("List<ushort>: " + (Time.realtimeSinceStartup-t));
	}
}
