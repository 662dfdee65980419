/*
 * At Awake, points every Billboard on this object or its children at the global perspective
 * camera.
 */
using UnityEngine;

public class BackgroundItem : MonoBehaviour {

    private void Awake() {
        Billboard[] billboards = gameObject.transform.GetComponentsInChildren<Billboard>();
        foreach(Billboard b in billboards){
			b.CameraToLook = Global.PerspectiveCamera;
        }
    }
}
