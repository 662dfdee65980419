using UnityEngine;

/// <summary>A titled box; its children are placed under the title and seen only inside it.</summary>
public class GUIWindow : BaseGUI {
	public string title;

	public GUIWindow(Rect rect, string title) {
		this.rect = rect;
		this.title = title;
	}

	public override void Draw(Rect position, BaseGUILayout parentLayout, Rect clip) {
		GUI.Box(position, title);
		Rect content = new Rect(position.x, position.y + TITLE_HEIGHT, position.width, position.height - TITLE_HEIGHT);
		DrawChildren(content, parentLayout, Intersect(content, clip));
	}
}
