using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An element of the GUI library: a rectangle, the layout its children follow and the children.
/// A plain BaseGUI draws nothing itself (GUIRender's root); the others draw through UnityEngine.GUI.
/// </summary>
public class BaseGUI {
	protected const float TITLE_HEIGHT = 20f;

	public Rect rect;
	public BaseGUILayout layout = BaseGUILayout.PARENT;

	protected List<BaseGUI> children = new List<BaseGUI>();

	public void Add(BaseGUI child) {
		children.Add(child);
	}

	// position: where the element is on screen; parentLayout resolves PARENT; clip: what may be seen.
	public virtual void Draw(Rect position, BaseGUILayout parentLayout, Rect clip) {
		DrawChildren(position, parentLayout, clip);
	}

	protected void DrawChildren(Rect area, BaseGUILayout parentLayout, Rect clip) {
		BaseGUILayout mode = layout == BaseGUILayout.PARENT ? parentLayout : layout;
		float offset = 0f;
		foreach (BaseGUI child in children) {
			Rect r = new Rect(area.x + child.rect.x, area.y + child.rect.y, child.rect.width, child.rect.height);
			if (mode == BaseGUILayout.VERTICAL) {
				r.y += offset;
				offset += child.rect.y + child.rect.height;
			} else if (mode == BaseGUILayout.HORIZONTAL) {
				r.x += offset;
				offset += child.rect.x + child.rect.width;
			}
			if (r.xMax > clip.xMin && r.xMin < clip.xMax && r.yMax > clip.yMin && r.yMin < clip.yMax)
				child.Draw(r, mode, clip);
		}
	}

	protected static Rect Intersect(Rect a, Rect b) {
		float x = Mathf.Max(a.xMin, b.xMin), y = Mathf.Max(a.yMin, b.yMin);
		return new Rect(x, y, Mathf.Max(0f, Mathf.Min(a.xMax, b.xMax) - x), Mathf.Max(0f, Mathf.Min(a.yMax, b.yMax) - y));
	}
}
