using UnityEngine;

/// <summary>
/// A list view: its children are laid out in viewRect, placed inside rect, and seen only inside rect
/// (what does not fit is cut off, as in a scroll view at its start).
/// </summary>
public class GUIList : BaseGUI {
	public Rect viewRect;

	public GUIList(Rect position, Rect viewRect) {
		rect = position;
		this.viewRect = viewRect;
	}

	public override void Draw(Rect position, BaseGUILayout parentLayout, Rect clip) {
		Rect view = new Rect(position.x + viewRect.x, position.y + viewRect.y, viewRect.width, viewRect.height);
		DrawChildren(view, parentLayout, Intersect(position, clip));
	}
}
