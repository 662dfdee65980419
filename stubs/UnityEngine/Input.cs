// Stand-in for the Unity engine (UnityEngine): Input, set by the host or a test for each frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { Escape = 27, RightArrow = 275 }

	public struct Touch
	{
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly List<Touch> _touches = new List<Touch>();
		static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> _keysHeld = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
		static readonly bool[] _mouse = new bool[3];
		static readonly bool[] _mouseDown = new bool[3];

		public static Vector3 mousePosition;
		public static Vector3 acceleration = new Vector3(0, 0, -1);

		public static Touch[] touches { get { return _touches.ToArray(); } }
		public static int touchCount { get { return _touches.Count; } }
		public static Touch GetTouch(int index) { return _touches[index]; }

		public static bool anyKey { get { return _keysHeld.Count > 0 || _keysDown.Count > 0 || _mouse[0] || _mouse[1] || _mouse[2]; } }
		public static bool GetKeyDown(KeyCode key) { return _keysDown.Contains(key); }
		public static bool GetMouseButton(int button) { return _mouse[button]; }
		public static bool GetMouseButtonDown(int button) { return _mouseDown[button]; }
		/// <summary>
		/// An axis that was never set with SetAxis gives 0 in this stub, unlike Unity, which throws
		/// an ArgumentException for an axis not set up in its input settings.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return _axes.TryGetValue(axisName, out v) ? v : 0f; }

		#region Driving (not part of Unity)

		/// <summary>Sets the touches of the next frame; they are cleared when that frame ends.</summary>
		public static void SetTouches(params Touch[] touches) { _touches.Clear(); _touches.AddRange(touches); }

		/// <summary>A touch at a screen point, in a phase, for the next frame.</summary>
		public static void SetTouch(Vector2 position, TouchPhase phase) { SetTouch(position, Vector2.zero, phase); }

		public static void SetTouch(Vector2 position, Vector2 deltaPosition, TouchPhase phase)
		{
			SetTouches(new Touch { position = position, deltaPosition = deltaPosition, phase = phase });
		}

		/// <summary>The key is down for the next frame only.</summary>
		public static void PressKey(KeyCode key) { _keysDown.Add(key); }
		public static void HoldKey(KeyCode key, bool held) { if (held) _keysHeld.Add(key); else _keysHeld.Remove(key); }
		public static void SetAxis(string axisName, float value) { _axes[axisName] = value; }

		public static void SetMouseButton(int button, bool pressed)
		{
			_mouseDown[button] = pressed && !_mouse[button];
			_mouse[button] = pressed;
		}

		internal static void EndFrame()
		{
			_touches.Clear();
			_keysDown.Clear();
			for (int i = 0; i < 3; i++) _mouseDown[i] = false;
		}

		internal static void Reset()
		{
			EndFrame();
			_keysHeld.Clear();
			_axes.Clear();
			for (int i = 0; i < 3; i++) _mouse[i] = false;
			mousePosition = Vector3.zero;
			acceleration = new Vector3(0, 0, -1);
		}

		#endregion
	}
}
