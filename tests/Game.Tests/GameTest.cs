using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Each test starts on a clean stand-in engine: no objects, time at zero, the game's Resources
	/// folder, a save folder of its own and the three cameras the game finds by tag.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		protected readonly string SaveFolder;

		protected GameTest()
		{
			PlayerLoop.Reset();
			Debug.echo = false;
			Resources.root = Path.Combine(RepoRoot(), "src", "Resources");
			SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(SaveFolder);
			Application.persistentDataPath = SaveFolder;
			TouchManager.Init();
			TimeManager.Play(0f, 1f);
			MakeCamera(CameraType.ORTHOGRAPHIC, true);
			MakeCamera(CameraType.PERSPECTIVE, false);
			MakeCamera(CameraType.TAIL_ZOOM, true);
		}

		static string RepoRoot()
		{
			string dir = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir);
			return dir;
		}

		static Camera MakeCamera(string tag, bool orthographic)
		{
			GameObject go = new GameObject(tag);
			go.tag = tag;
			go.transform.position = new Vector3(0, 0, -500);
			Camera cam = go.AddComponent<Camera>();
			cam.orthographic = orthographic;
			cam.orthographicSize = Screen.height * 0.5f;
			return cam;
		}

		/// <summary>A touch that begins at a world point, seen from the orthographic camera, for the next frame.</summary>
		protected static void TouchAt(Vector3 world)
		{
			Input.SetTouch(Global.OrthographicCamera.WorldToScreenPoint(world), TouchPhase.Began);
		}

		protected static void Frames(int count)
		{
			for (int i = 0; i < count; i++) PlayerLoop.Step();
		}

		public virtual void Dispose()
		{
			PlayerLoop.Reset();
			try { Directory.Delete(SaveFolder, true); } catch (IOException) { }
		}
	}
}
