/*
 * At Awake, gives this object's exSprite its render camera. Orthographic picks the global
 * orthographic camera, and every other type value falls back to the perspective camera.
 */
using UnityEngine;

public class AutoCamera : MonoBehaviour {
   
    public CameraTypeEnum type;

    void Awake() {
        exSprite sprite = gameObject.GetComponent<exSprite>();
        switch (type) {
            case CameraTypeEnum.Orthographic: {
                sprite.renderCamera = Global.OrthographicCamera;
                break;
            }
            default: {
                sprite.renderCamera = Global.PerspectiveCamera;
                break;
            }
        }
    }
}
