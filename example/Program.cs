using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Example
{
	/// <summary>
	/// Does Unity's part and no more: screen, Resources folder and save folder, the first scene, then
	/// the frame loop for the given simulated seconds (15 by default), or until the game quits. A second
	/// argument "free" starts the free edition.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 15f;
			bool free = args.Length > 1 && args[1] == "free";

			Screen.width = 768;
			Screen.height = 1024;
			Resources.root = Path.Combine(RepoRoot(), "src", "Resources");
			Application.persistentDataPath = Path.GetFullPath("save");
			Directory.CreateDirectory(Application.persistentDataPath);

			Application.RegisterLevel(Scene.Name, () => Scene.Build(free));
			Scene.Build(free);

			// Prints the way through the state machine: each new state and the loader's coming and going.
			string shown = null;
			bool loading = false;
			for (float t = 0; t < seconds && !Application.isQuitting; t += PlayerLoop.DefaultFrame) {
				PlayerLoop.Step();
				FMSMachine.FMSState state = Global.RootFMS != null ? Global.RootFMS.GetActiveState() : null;
				if (state != null && state.StateName != shown) {
					shown = state.StateName;
					Console.WriteLine("[" + Time.realtimeSinceStartup.ToString("0.0") + " s] State: " + shown);
				}
				bool loader = UnityEngine.Object.FindObjectOfType(typeof(FMSMachine.FMSLoader)) != null;
				if (loader != loading) {
					loading = loader;
					Console.WriteLine("[" + Time.realtimeSinceStartup.ToString("0.0") + " s] Loader " + (loader ? "in" : "out"));
				}
			}

			Console.WriteLine(Application.isQuitting ? "Quit after " + Time.realtimeSinceStartup.ToString("0.0") + " s" : "Ran " + seconds + " s");
			return 0;
		}

		static string RepoRoot()
		{
			string dir = AppContext.BaseDirectory;
			while (dir != null && !File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir);
			return dir ?? Directory.GetCurrentDirectory();
		}
	}
}
