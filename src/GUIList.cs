using UnityEngine;

/// <summary>
/// A scroll view: its children are laid out in viewRect, moved by scrollPosition and seen only inside
/// rect (as GUI.BeginScrollView(position, scrollPosition, viewRect) does).
/// </summary>
public class GUIList : BaseGUI {
	public Rect viewRect;
	public Vector2 scrollPosition = Vector2.zero;

	public GUIList(Rect position, Rect viewRect) {
		rect = position;
		this.viewRect = viewRect;
	}

	public override void Draw(Rect position, BaseGUILayout parentLayout, Rect clip) {
		Rect view = new Rect(position.x + viewRect.x - scrollPosition.x, position.y + viewRect.y - scrollPosition.y, viewRect.width, viewRect.height);
		DrawChildren(view, parentLayout, Intersect(position, clip));
	}
}
