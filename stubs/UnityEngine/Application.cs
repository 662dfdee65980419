// Stand-in for the Unity engine (UnityEngine): Application, Screen, Debug, SystemInfo, Handheld and the attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer, Android, BB10Player }

	public static class Application
	{
		static string _persistentDataPath = Path.Combine(Path.GetTempPath(), "persistent");
		static readonly Dictionary<string, Action> _levels = new Dictionary<string, Action>();
		static string _loadedLevelName = string.Empty;
		internal static bool quitRequested;

		/// <summary>Not part of Unity: every URL the game asked to open, in order.</summary>
		public static readonly List<string> OpenedURLs = new List<string>();

		/// <summary>Not part of Unity: set by the host or a test.</summary>
		public static string persistentDataPath { get { return _persistentDataPath; } set { _persistentDataPath = value; } }
		public static string dataPath = Path.Combine(Path.GetTempPath(), "data");
		public static bool isEditor = false;
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static bool isQuitting { get { return quitRequested; } }
		public static int loadedLevel { get { return Array.IndexOf(new List<string>(_levels.Keys).ToArray(), _loadedLevelName); } }
		public static string loadedLevelName { get { return _loadedLevelName; } }

		/// <summary>
		/// Only records the URL and logs it; Unity hands it to the device's browser or handler.
		/// </summary>
		public static void OpenURL(string url)
		{
			OpenedURLs.Add(url);
			Debug.Log("Application.OpenURL: " + url);
		}

		/// <summary>
		/// Sets the flag and sends OnApplicationQuit to awoken behaviours, but the program goes on
		/// running; in a Unity player Quit ends the application.
		/// </summary>
		public static void Quit()
		{
			quitRequested = true;
			foreach (Object o in Object.All.ToArray()) {
				MonoBehaviour mb = o as MonoBehaviour;
				if (mb != null && !mb.destroyed && mb.awoken) mb.Message("OnApplicationQuit");
			}
		}

		/// <summary>Not part of Unity: the host registers how each scene is built, in build order.</summary>
		public static void RegisterLevel(string name, Action builder) { _levels[name] = builder; if (_loadedLevelName == string.Empty) _loadedLevelName = name; }

		public static void LoadLevel(int index)
		{
			List<string> names = new List<string>(_levels.Keys);
			if (index >= 0 && index < names.Count) LoadLevel(names[index]);
			else Debug.LogError("Level " + index + " couldn't be loaded");
		}

		public static void LoadLevel(string name)
		{
			Debug.Log("Application.LoadLevel: " + name);
			PlayerLoop.ClearScene(false);
			Action builder;
			if (_levels.TryGetValue(name, out builder)) {
				_loadedLevelName = name;
				builder();
			} else {
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			}
		}

		internal static void Reset()
		{
			quitRequested = false;
			OpenedURLs.Clear();
			_levels.Clear();
			_loadedLevelName = string.Empty;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed sizes; Unity reports the real screen or window size in pixels.
		/// </summary>
		public static int width = 768;
		public static int height = 1024;
	}

	public static class Debug
	{
		/// <summary>Not part of Unity: every message logged, for the host to print and the tests to read.</summary>
		public static readonly List<string> Messages = new List<string>();
		/// <summary>Not part of Unity: whether messages also go to the console.</summary>
		public static bool echo = true;

		static void Write(string kind, object message)
		{
			string line = kind + (message == null ? "Null" : message.ToString());
			Messages.Add(line);
			if (echo) Console.WriteLine(line);
		}

		public static void Log(object message) { Write(string.Empty, message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }
		/// <summary>
		/// Draws nothing; Unity draws the line in the editor's Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

		internal static void Reset() { Messages.Clear(); }
	}

	public enum DeviceType { Handheld }

	public static class SystemInfo
	{
		/// <summary>
		/// Every value here is fixed; Unity reads them from the device the game runs on.
		/// </summary>
		public static string deviceModel = "Stand-in device";
		public static string deviceName = "stand-in";
		public static DeviceType deviceType = DeviceType.Handheld;
		public static string deviceUniqueIdentifier = "0000";
		public static int graphicsDeviceID = 0;
		public static string graphicsDeviceName = "Stand-in renderer";
		public static string graphicsDeviceVendor = "none";
		public static int graphicsDeviceVendorID = 0;
		public static string graphicsDeviceVersion = "0";
		public static int graphicsMemorySize = 256;
		public static int graphicsPixelFillrate = 0;
		public static int graphicsShaderLevel = 30;
		public static string operatingSystem = "Stand-in OS";
		public static int processorCount = 2;
		public static string processorType = "stand-in";
		public static int supportedRenderTargetCount = 1;
		public static bool supports3DTextures = false;
		public static bool supportsAccelerometer = true;
		public static bool supportsComputeShaders = false;
		public static bool supportsGyroscope = false;
		public static bool supportsImageEffects = false;
		public static bool supportsInstancing = false;
		public static bool supportsLocationService = false;
		public static bool supportsRenderTextures = false;
		public static bool supportsShadows = false;
		public static bool supportsVertexPrograms = true;
		public static bool supportsVibration = true;
		public static int systemMemorySize = 1024;
	}

	public enum FullScreenMovieControlMode { CancelOnInput }
	public enum FullScreenMovieScalingMode { None }

	public static class Handheld
	{
		/// <summary>Not part of Unity: the movies asked for, in order.</summary>
		public static readonly List<string> PlayedMovies = new List<string>();

		/// <summary>
		/// Only records the path and returns true, playing nothing; Unity plays the movie full
		/// screen on a handheld device.
		/// </summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			PlayedMovies.Add(path);
			return true;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
