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
		public float depth;
		public int cullingMask = -1;
		public Color backgroundColor = Color.black;

		[System.Obsolete] public float far { get { return farClipPlane; } set { farClipPlane = value; } }
		[System.Obsolete] public float near { get { return nearClipPlane; } set { nearClipPlane = value; } }

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main { get { GameObject g = GameObject.FindGameObjectWithTag("MainCamera"); return g != null ? g.GetComponent<Camera>() : null; } }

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

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

		public Shader shader;
		public int renderQueue = 2000;

		public Material() { }
		public Material(Material source) { shader = source.shader; renderQueue = source.renderQueue; foreach (var p in source._properties) _properties[p.Key] = p.Value; }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }

		public void SetColor(string propertyName, Color color) { _properties[propertyName] = color; }
		public Color GetColor(string propertyName) { object v; return _properties.TryGetValue(propertyName, out v) ? (Color)v : Color.white; }
		public void SetTexture(string propertyName, Texture texture) { _properties[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { object v; return _properties.TryGetValue(propertyName, out v) ? (Texture)v : null; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { _properties[propertyName + "_Offset"] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { object v; return _properties.TryGetValue(propertyName + "_Offset", out v) ? (Vector2)v : Vector2.zero; }
		public void SetFloat(string propertyName, float value) { _properties[propertyName] = value; }
		public float GetFloat(string propertyName) { object v; return _properties.TryGetValue(propertyName, out v) ? (float)v : 0f; }
	}

	public class Renderer : Component
	{
		Material _material;

		public bool enabled = true;
		public bool castShadows;
		public bool receiveShadows;
		public Material[] sharedMaterials = new Material[0];

		// Each renderer gets its own material on first use, as Unity's renderer.material does.
		public Material material { get { if (_material == null) _material = new Material(); return _material; } set { _material = value; } }
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object { }

	public class MeshFilter : Component
	{
		public Mesh mesh;
		public Mesh sharedMesh;
	}

	public class LineRenderer : Renderer
	{
		/// <summary>Not part of Unity: the points set, for a reader.</summary>
		public readonly List<Vector3> positions = new List<Vector3>();

		public bool useWorldSpace = true;
		public float startWidth;
		public float endWidth;

		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { }

		public void SetVertexCount(int count)
		{
			while (positions.Count < count) positions.Add(Vector3.zero);
			if (positions.Count > count) positions.RemoveRange(count, positions.Count - count);
		}

		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public enum TextAlignment { Left, Center, Right }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIElement : Behaviour { }

	public class GUIText : GUIElement
	{
		public string text = string.Empty;
		public TextAlignment alignment;
		public TextAnchor anchor;
		public int fontSize;
		public Material material = new Material();
		public Vector2 pixelOffset;
	}

	public class GUIStyle
	{
		static readonly GUIStyle _none = new GUIStyle();
		public static GUIStyle none { get { return _none; } }
		public int fontSize;
		public TextAnchor alignment;
		public bool wordWrap;
	}

	public class GUIContent
	{
		public string text;
		public GUIContent(string text) { this.text = text; }
	}

	/// <summary>
	/// Immediate-mode GUI: nothing is drawn. Buttons answer true when the host or a test clicked a rectangle
	/// holding the point (GUI.Click), for the next OnGUI.
	/// </summary>
	public static class GUI
	{
		public static Color color = Color.white;
		public static bool enabled = true;
		/// <summary>Not part of Unity: what was drawn in the last OnGUI calls, as text.</summary>
		public static readonly List<string> Drawn = new List<string>();
		static Vector2? _click;

		/// <summary>Not part of Unity: a click at a GUI point (top-left origin) for the next frame's OnGUI.</summary>
		public static void Click(Vector2 point) { _click = point; }

		internal static void EndFrame() { _click = null; }

		public static void Label(Rect position, string text) { Drawn.Add(text); }
		public static void Label(Rect position, string text, GUIStyle style) { Drawn.Add(text); }
		public static void Box(Rect position, string text) { Drawn.Add(text); }
		public static void DrawTexture(Rect position, Texture image) { }

		public static bool Button(Rect position, string text) { return Button(position, text, GUIStyle.none); }

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Drawn.Add(text);
			if (!enabled || _click == null || !position.Contains(_click.Value)) return false;
			_click = null;
			return true;
		}

		public static bool Button(Rect position, Texture image) { return Button(position, string.Empty, GUIStyle.none); }
	}

	public static class GUILayout
	{
		public static void Label(string text) { GUI.Drawn.Add(text); }
		public static bool Button(string text) { GUI.Drawn.Add(text); return false; }
	}
}
