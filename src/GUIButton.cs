using UnityEngine;

/// <summary>A labelled button of a fixed size, placed by its container's layout.</summary>
public class GUIButton : BaseGUI {
	public const float WIDTH = 100f;
	public const float HEIGHT = 20f;

	public string text;

	public GUIButton(string text) {
		this.text = text;
		rect = new Rect(0, 0, WIDTH, HEIGHT);
	}

	public override void Draw(Rect position, BaseGUILayout parentLayout, Rect clip) {
		GUI.Button(position, text);
	}
}
