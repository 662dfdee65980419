/*
 * Holds a public scale value; LateUpdate runs each frame with an empty body.
 */
using UnityEngine;

public class ScaleHelper : MonoBehaviour {
	#region 変数
	public float scale;
	#endregion
	#region 更新
	void LateUpdate() {
	} 
	#endregion

}
