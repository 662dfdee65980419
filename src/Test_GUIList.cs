/*
 * On Start, builds a test screen: a window with vertical layout holding a GUIList filled with many
 * identical buttons, then registers the window with GUIManager.
 */
using UnityEngine;
using ex2D;

public class Test_GUIList : MonoBehaviour {
	
	void Start ()
	{
		// GUIManager.Init has to run before Add and takes rootGUI from the GUIRender on this
		// object; without that component GetComponent gives null and reading rootGUI throws.
		GUIManager.Init(transform.GetComponent<GUIRender>().rootGUI);
			
		var window = new GUIWindow(new Rect(0, 0, 400, 400), "Teste Group"); 
		// Vertical layout sets how the window arranges what is added to it.
		window.layout = BaseGUILayout.VERTICAL;
		
		// Both rects are 300 by 300 at the origin, inside the 400 by 400 window.
		var list = new GUIList(new Rect(0, 0, 300, 300), new Rect(0,0,300,300));
		// Fifty-seven buttons with the same label are added one at a time, in this order.
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		list.Add(new GUIButton("oi"));
		
		// The list is filled before it goes into the window, and the window is filled before
		// GUIManager receives it.
		window.Add(list);
		
		GUIManager.Add(window);
	}
}
