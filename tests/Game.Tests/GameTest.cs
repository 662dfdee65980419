using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Each test starts on a clean stand-in engine (no objects, time at zero, the game's Resources
	/// folder, a save folder of its own) and with the game's cached progress and preferences dropped,
	/// as on a fresh start of the application.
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
			DropStatic(typeof(BasePlayerPreference<JaltaNiaPreference>), "instance");
			DropStatic(typeof(LevelManager<InkMonkeyLevelScoreData>), "instance");
			TouchManager.Init();
			TimeManager.Play(0f, 1f);
		}

		static void DropStatic(Type type, string field)
		{
			type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, null);
		}

		internal static string RepoRoot()
		{
			string dir = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir);
			return dir;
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

		protected static void Seconds(float seconds)
		{
			PlayerLoop.Run(seconds);
		}

		public virtual void Dispose()
		{
			PlayerLoop.Reset();
			try { Directory.Delete(SaveFolder, true); } catch (IOException) { }
		}
	}
}
