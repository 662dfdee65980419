/// <summary>Holds the root the windows of a scene are added to (a GUIRender's rootGUI).</summary>
public static class GUIManager {
	static BaseGUI root;

	public static void Init(BaseGUI rootGUI) {
		root = rootGUI;
	}

	public static void Add(BaseGUI gui) {
		root.Add(gui);
	}
}
