/*
 * Builds the first scene with Example.Scene.Build and checks what a first start writes into
 * SaveFolder and which states the root state machine passes through. The full edition installs
 * four worlds and reaches HomeState from AndroidIntroState with a Loader seen on the way;
 * Build(true) installs two worlds of twelve levels and sets Global.IS_FREE_VERSION.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests : GameTest
	{
		[Fact]
		public void FirstSceneInstallsTheFullEditionAndReachesHomeThroughTheLoader()
		{
			Example.Scene.Build();
			Frames(1);

			Assert.True(File.Exists(Path.Combine(SaveFolder, "LevelManager", "LevelManager.gdf")));
			Assert.True(File.Exists(Path.Combine(SaveFolder, "PlayerPreference", "PlayerPreference.xml")));
			Assert.Equal(4, LevelManager<InkMonkeyLevelScoreData>.Get().GetAllWorlds().Length);
			Assert.Equal("AndroidIntroState", Global.RootFMS.GetActiveState().StateName);

			bool loaderSeen = false;
			// Runs at most 400 frames, stops early once HomeState is active, and notes whether a
			// Loader existed on any of them.
			for (int i = 0; i < 400 && Global.RootFMS.GetActiveState().StateName != "HomeState"; i++) {
				Frames(1);
				loaderSeen |= Object.FindObjectOfType(typeof(Loader)) != null;
			}
			Assert.True(loaderSeen);
			Assert.Equal("HomeState", Global.RootFMS.GetActiveState().StateName);
		}

		[Fact]
		public void FreeEditionInstallsItsOwnData()
		{
			Example.Scene.Build(true);
			Frames(1);

			BaseWorld<InkMonkeyLevelScoreData>[] worlds = LevelManager<InkMonkeyLevelScoreData>.Get().GetAllWorlds();
			Assert.Equal(2, worlds.Length);
			Assert.Equal(12, worlds[0].levels.Length);
			Assert.True(Global.IS_FREE_VERSION);
		}
	}
}
