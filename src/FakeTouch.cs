/*
 * Turns a mouse click released over this object's collider into an InternalTouch message.
 */
using UnityEngine;

[AddComponentMenu("Game/Touch/FakeTouch")]
public class FakeTouch : MonoBehaviour {
   void OnMouseUpAsButton() {
      SendMessage("InternalTouch", SendMessageOptions.DontRequireReceiver);
   }
}
