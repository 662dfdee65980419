/*
 * Holds a reference to an exSprite and adds no behavior of its own.
 */
using UnityEngine;

public class exSpriteStateButton : MonoBehaviour
{
	public exSprite target;
}
