/*
 * A component whose Start and Update methods both have empty bodies.
 */
using UnityEngine;

public class Throwable : MonoBehaviour {
	
	void Start () {
		
	}
	
	void Update () {
		
	}
}
