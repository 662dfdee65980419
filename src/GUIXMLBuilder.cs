using System;
using System.Globalization;
using System.Xml;
using UnityEngine;

/// <summary>
/// Builds the windows described by the text asset "GUI/&lt;target name&gt;" and draws them through the
/// target's GUIRender (added when missing). Elements: Window (rect, title), List (rect, view) and
/// Button (text), each with an optional layout (a BaseGUILayout name); a rect is "x,y,width,height".
/// </summary>
public class GUIXMLBuilder {
	public void SetupGUI(GameObject target) {
		GUIRender render = target.GetComponent<GUIRender>();
		if (render == null)
			render = target.AddComponent<GUIRender>();
		GUIManager.Init(render.rootGUI);

		TextAsset asset = (TextAsset)Resources.Load("GUI/" + target.name, typeof(TextAsset));
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(asset.text);
		foreach (XmlNode node in doc.DocumentElement.ChildNodes) {
			if (node is XmlElement)
				GUIManager.Add(Build((XmlElement)node));
		}
	}

	BaseGUI Build(XmlElement e) {
		BaseGUI gui;
		switch (e.Name) {
		case "Window": gui = new GUIWindow(ParseRect(e.GetAttribute("rect")), e.GetAttribute("title")); break;
		case "List": gui = new GUIList(ParseRect(e.GetAttribute("rect")), ParseRect(e.GetAttribute("view"))); break;
		case "Button": gui = new GUIButton(e.GetAttribute("text")); break;
		default: throw new XmlException("Unknown GUI element " + e.Name);
		}
		if (e.HasAttribute("layout"))
			gui.layout = (BaseGUILayout)Enum.Parse(typeof(BaseGUILayout), e.GetAttribute("layout"));
		foreach (XmlNode node in e.ChildNodes) {
			if (node is XmlElement)
				gui.Add(Build((XmlElement)node));
		}
		return gui;
	}

	static Rect ParseRect(string text) {
		string[] v = text.Split(',');
		return new Rect(float.Parse(v[0], CultureInfo.InvariantCulture), float.Parse(v[1], CultureInfo.InvariantCulture),
			float.Parse(v[2], CultureInfo.InvariantCulture), float.Parse(v[3], CultureInfo.InvariantCulture));
	}
}
