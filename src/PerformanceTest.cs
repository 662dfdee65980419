/*
 * Compares the time to sum 500,000 ushort values read from an array against the same number read
 * from a List, logging each duration on Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class PerformanceTest : MonoBehaviour 
{	
	// Use this for initialization
	void Start ()
	{
		const int Size = 500000;
		ushort[] shortArray = new ushort[Size];
		float startTime = Time.realtimeSinceStartup;
		int sum = 0;
		for (int i=0; i<Size; ++i)
		{
			sum += shortArray[i];
		}
		Debug.Log("    ushort[]: " + (Time.realtimeSinceStartup-startTime));
		
		// The list is filled before the timer starts, so only element reads are timed.
		List<ushort> shortIntList = new List<ushort>(Size);
		for (int i=0; i<Size; ++i)
		{
			shortIntList.Add(0);
		}
		startTime = Time.realtimeSinceStartup;
		sum = 0;
		for (int i=0; i<Size; ++i)
		{
			sum += shortIntList[i];
		}
		Debug.Log("List<ushort>: " + (Time.realtimeSinceStartup-startTime));
	}
}
