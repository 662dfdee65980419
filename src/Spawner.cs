using UnityEngine;

/// <summary>
/// Scene-wide access point for spawning prefabs; the static instance is whichever Spawner ran Awake
/// last.
/// </summary>
public class Spawner : MonoBehaviour {

	public GameObject[] Prefabs;

	private static Spawner instance;

	void Awake() {
		instance = this;
	}

	public static Spawner Instance {
		get {
			return instance;
		}
	}

	/// <summary>
	/// Syntactic sugar but useful to handle the Prefabs
	/// </summary>
	/// <returns>GameObject instance of the prefab.</returns>
	/// <param name="index">index of the Array Prefabs</param>
	/// <param name="position">Position where the Prefab should be instantiated</param>
	/// <param name="rotation">Rotation from where the Prefab should be instantiated</param>
	/// <param name="container">optional container</param>
	public GameObject SpawnByIndex(int index, Vector3 position, Quaternion rotation, Transform container = null ){
		// Index must lie within Prefabs; a null or destroyed container leaves the object
		// unparented.
		var spawned = Instantiate( Prefabs[index], position, rotation ) as GameObject;
		if( container ){
			spawned.transform.parent = container;
		}
		return spawned;
	}

	public GameObject SpawnByName( string name ){
		foreach( GameObject prefab in Prefabs ){
			if( prefab.name == name ) return Instantiate( prefab ) as GameObject;
		}
		return null;
	}
}
