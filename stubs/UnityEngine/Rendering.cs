// Stand-in for the Unity engine (UnityEngine): cameras, renderers, materials, textures and GUI text as plain
// holders of what is set on them; nothing is drawn. Camera.ScreenPointToRay works for orthographic cameras.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;

		[System.Obsolete] public float far { get { return farClipPlane; } set { farClipPlane = value; } }

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// The screen's centre looks at the camera's position; orthographicSize is half the screen's height in world units.
		Vector3 ScreenToLocal(Vector3 p)
		{
			float unitsPerPixel = orthographicSize * 2f / Screen.height;
			return new Vector3((p.x - Screen.width * 0.5f) * unitsPerPixel, (p.y - Screen.height * 0.5f) * unitsPerPixel, 0);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			if (orthographic) {
				Vector3 local = ScreenToLocal(position) + new Vector3(0, 0, nearClipPlane);
				return new Ray(transform.position + transform.rotation * local, transform.forward);
			}
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * 2f;
			Vector3 dir = new Vector3((position.x / Screen.width - 0.5f) * h * aspect, (position.y / Screen.height - 0.5f) * h, 1f);
			return new Ray(transform.position, transform.rotation * dir);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 local = ScreenToLocal(position);
			local.z = position.z;
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float pixelsPerUnit = Screen.height / (orthographicSize * 2f);
			return new Vector3(local.x * pixelsPerUnit + Screen.width * 0.5f, local.y * pixelsPerUnit + Screen.height * 0.5f, local.z);
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

		public int renderQueue = 2000;

		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public void SetColor(string propertyName, Color color) { _properties[propertyName] = color; }
		public void SetTexture(string propertyName, Texture texture) { _properties[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { object v; return _properties.TryGetValue(propertyName, out v) ? (Texture)v : null; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { _properties[propertyName + "_Offset"] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { object v; return _properties.TryGetValue(propertyName + "_Offset", out v) ? (Vector2)v : Vector2.zero; }
	}

	public class Renderer : Component
	{
		Material _material;

		public bool enabled = true;

		// Each renderer gets its own material on first use, as Unity's renderer.material does.
		public Material material { get { if (_material == null) _material = new Material(); return _material; } set { _material = value; } }
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
	}

	public class LineRenderer : Renderer
	{
		public bool useWorldSpace = true;

		public void SetWidth(float start, float end) { }
		public void SetVertexCount(int count) { }
		public void SetPosition(int index, Vector3 position) { }
	}

	public enum TextAlignment { Center }
	public enum TextAnchor { UpperCenter }

	public class GUIElement : Behaviour { }

	public class GUIText : GUIElement
	{
		public string text = string.Empty;
		public TextAlignment alignment;
		public TextAnchor anchor;
		public int fontSize;
	}

	public class GUIStyle
	{
		static readonly GUIStyle _none = new GUIStyle();
		public static GUIStyle none { get { return _none; } }
	}

	/// <summary>
	/// Immediate-mode GUI: nothing is drawn. Buttons answer true when the host or a test clicked a rectangle
	/// holding the point (GUI.Click), for the next OnGUI.
	/// </summary>
	public static class GUI
	{
		/// <summary>Not part of Unity: what was drawn in the last OnGUI calls, as text.</summary>
		public static readonly List<string> Drawn = new List<string>();
		static Vector2? _click;

		/// <summary>Not part of Unity: a click at a GUI point (top-left origin) for the next frame's OnGUI.</summary>
		public static void Click(Vector2 point) { _click = point; }

		internal static void EndFrame() { _click = null; }

		public static void Label(Rect position, string text) { Drawn.Add(text); }
		public static void Box(Rect position, string text) { Drawn.Add(text); }
		public static void DrawTexture(Rect position, Texture image) { }

		public static bool Button(Rect position, string text) { return Button(position, text, GUIStyle.none); }

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Drawn.Add(text);
			if (_click == null || !position.Contains(_click.Value)) return false;
			_click = null;
			return true;
		}
	}

	public static class GUILayout
	{
		public static void Label(string text) { GUI.Drawn.Add(text); }
	}
}
