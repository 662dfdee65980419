using UnityEngine;

/// <summary>Draws its root element and all that was added to it, on the whole screen, every OnGUI.</summary>
public class GUIRender : MonoBehaviour {
	public BaseGUI rootGUI = new BaseGUI();

	void OnGUI() {
		Rect screen = new Rect(0, 0, Screen.width, Screen.height);
		rootGUI.Draw(screen, BaseGUILayout.NONE, screen);
	}
}
