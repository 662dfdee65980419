using UnityEngine;

/// <summary>
/// Base for behaviours whose subclasses extend Awake through override.
/// </summary>
public class BaseMonoBehaviour : MonoBehaviour
{
	public virtual void Awake() {
	}
}
