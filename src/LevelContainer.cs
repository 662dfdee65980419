using UnityEngine;

/// <summary>
/// The parent of the level's items, with the effect shown where a fruit is grabbed.
/// </summary>
public class LevelContainer : MonoBehaviour {

	public ParticleEmitter GrabParticles;
	public int GrabParticlesAmount = 10;

	private static LevelContainer instance;

	public static LevelContainer Instance {
		get {
			return instance;
		}
	}

	private void Awake() {
		instance = this;
	}

	/// <summary>
	/// Removes the level's items.
	/// </summary>
	public void Clear() {
		AbstractItem[] items = GetComponentsInChildren<AbstractItem>();

		for (int i = 0; i < items.Length; i++) {
			Destroy(items[i].gameObject);
		}
	}

	public void EmitParticlesAt(Vector3 position) {
		GrabParticles.transform.position = position;
		GrabParticles.Emit(GrabParticlesAmount);
	}
}
