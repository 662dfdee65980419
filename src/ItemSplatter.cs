/**
 * @class		ItemSplatter
 * @brief		Represent the Item splatter played when an item is destroy by the monkey
 * @date     	09/10/2014 (last update)
 * @file		ItemSplatter.cs
 */

using System;
using UnityEngine;

// @brief Item splatter played when an item is destroy by the monkey
public class ItemSplatter {
	
    #region Attributes

	/// <summary>
	/// The item splatter prefab.
	/// </summary>
	private static GameObject _splatterPrefab;

    #endregion

    #region Methods

    /// <summary>
    /// Splat the Item Splatter.
    /// </summary>
    /// <param name="itemPosition">Item position.</param>
    /// <param name="itemRotation">Item rotation.</param>
    /// <param name="itemColor">Item color.</param>
	public static void Splat(Vector3 itemPosition, Quaternion itemRotation, Color itemColor) {
		// The prefab is loaded on first use and then cached for later splats.
		if (_splatterPrefab == null) _splatterPrefab = Resources.Load("Prefabs/Items/Splatter", typeof(GameObject)) as GameObject;
		var splatterClone = MonoBehaviour.Instantiate(_splatterPrefab) as GameObject;
		var rot = itemRotation.eulerAngles;
		// A random rotation of 0 to 360 degrees on z is added so repeated splats do not look the
		// same.
		rot.z += UnityEngine.Random.Range(0f, 360f);

		// Moving the splatter 10 units closer to the camera draws it in front of the item
		// position.
		itemPosition.z -= 10f;

		splatterClone.transform.position = itemPosition;
		splatterClone.transform.eulerAngles = rot;
		var sprite = splatterClone.GetComponent<exSprite>();
		sprite.renderCamera = Global.OrthographicCamera;
		sprite.color = itemColor;
	}
	
	/// <summary>
	/// Clear all the Item splatters IF necessary.
	/// </summary>
	public static void Clear() {
		// Only objects tagged Splatter are destroyed.
		Tools.DestroyItemsIn(GameObject.FindGameObjectsWithTag("Splatter"));
	}
	
	#endregion
}
