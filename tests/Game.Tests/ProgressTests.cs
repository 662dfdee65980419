/*
 * Checks the saved level progress kept by LevelManager over InkMonkeyLevelScoreData. Each test
 * builds a new manager with Fresh, then changes locks, star requirements, scores or badges. It
 * then checks what the manager reports or what was written under SaveFolder. A level's stars come
 * from the fruit share set on its score, and its badge from SetBadge; GiveStars sets both, and the
 * unlock passes count them. Further tests write player preferences and read them back, check that
 * serialisers write relative to the working folder, and copy a Resources folder into game data
 * files.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The saved progress: levels and worlds, their locks, stars, badges and best scores.
	/// </summary>
	public class ProgressTests : GameTest
	{
		/// <summary>
		/// Builds a new manager with the given number of worlds and levels per world; the first
		/// test shows that only world 0 and its level 0 start unlocked.
		/// </summary>
		static LevelManager<InkMonkeyLevelScoreData> Fresh(int worlds, int levels)
		{
			return LevelManager<InkMonkeyLevelScoreData>.Create(worlds, levels);
		}

		/// <summary>
		/// Sets a level's fruit share and badge; by the thresholds checked further down, a share of
		/// 1 gives three stars and 0.5 gives one.
		/// </summary>
		static void GiveStars(BaseLevelData<InkMonkeyLevelScoreData> level, float fruitShare, bool badge)
		{
			level.score.SetPercentFruitCaptured(fruitShare);
			level.score.SetBadge(badge);
		}

		[Fact]
		public void DefaultsUnlockOnlyTheFirstWorldAndLevelAndSurviveAFreshLoad()
		{
			// Two worlds of three levels; only level 0-0's score is set before saving.
			LevelManager<InkMonkeyLevelScoreData> manager = Fresh(2, 3);
			manager.GetLevel(0, 0).score.SetScore(120);
			manager.Save();

			// Load returns a new instance (NotSame), so the checks below read the saved data and
			// not the manager still in memory.
			LevelManager<InkMonkeyLevelScoreData> loaded = LevelManager<InkMonkeyLevelScoreData>.Load();
			Assert.NotSame(manager, loaded);
			Assert.False(loaded.GetWorld(0).IsLocked);
			Assert.True(loaded.GetWorld(1).IsLocked);
			Assert.False(loaded.GetLevel(0, 0).IsLocked);
			Assert.True(loaded.GetLevel(0, 1).IsLocked);
			Assert.True(loaded.GetLevel(1, 0).IsLocked);
			Assert.Equal(120, loaded.GetLevel(0, 0).score.bestScore);
			Assert.True(File.Exists(Path.Combine(SaveFolder, "LevelManager", "LevelManager.gdf")));

			// A manager initialised with no progress file installs the bundled one and reads it.
			string saved = Path.Combine(SaveFolder, "LevelManager", "LevelManager.gdf");
			// Registers the saved bytes as the bundled install resource and deletes the file, so
			// the Init below can only get the score of 120 from that resource.
			Resources.Register(CoreLevelDef.RESOURCE_INSTALL_PATH, new TextAsset("LevelManager", File.ReadAllBytes(saved)));
			File.Delete(saved);
			LevelManager<InkMonkeyLevelScoreData> installed = new LevelManager<InkMonkeyLevelScoreData>();
			installed.Init();
			Assert.Equal(120, installed.GetLevel(0, 0).score.bestScore);
		}

		[Fact]
		public void LevelsUnlockByStarsButNotInsideALockedWorld()
		{
			LevelManager<InkMonkeyLevelScoreData> manager = Fresh(2, 3);
			// With 3 stars, level 0-1 opens because 2 ≤ 3, and level 0-2 stays locked because 5 >
			// 3. Level 1-1 needs no stars but stays locked because world 1 is locked.
			manager.GetLevel(0, 1).amountStarsNecessary = 2;
			manager.GetLevel(0, 2).amountStarsNecessary = 5;
			manager.GetLevel(1, 1).amountStarsNecessary = 0;

			// Returns true because at least one level opened.
			Assert.True(manager.UnlockLevelsByAmountStars(3));
			Assert.False(manager.GetLevel(0, 1).IsLocked);
			Assert.True(manager.GetLevel(0, 2).IsLocked);
			Assert.True(manager.GetLevel(1, 1).IsLocked);
			// Unlocking a level directly inside the locked world is refused as well.
			Assert.False(manager.UnlockLevelAtWorld(1, 1));

			// On the last level of a world with an earlier level still locked there is no next one.
			manager.UnlockWorldByIndex(1, false);
			// World 1 is now open, but its level 1 is still locked, and level 2 is the last of
			// three, so UnlockNextLevel returns false.
			manager.SetLevel(1, 2);
			Assert.False(manager.UnlockNextLevel());
		}

		[Fact]
		public void AWorldUnlocksAfterTheOneBeforeItWithEnoughStarsAndBadges()
		{
			LevelManager<InkMonkeyLevelScoreData> manager = Fresh(3, 2);
			// World 1 needs 4 stars and 1 badge; world 2 needs nothing of its own.
			manager.GetWorld(1).amountStarsNecessary = 4;
			manager.GetWorld(1).amountBadgeNecessary = 1;
			manager.GetWorld(2).amountStarsNecessary = 0;

			// World 2 needs no stars, yet it is refused because world 1 before it is still locked.
			Assert.False(manager.UnlockWorldByIndex(2, true));

			// Three stars and no badge fall short of world 1's 4 stars, so the pass leaves it
			// locked.
			GiveStars(manager.GetLevel(0, 0), 1f, false);
			manager.UnlockAllByStarsAndBadge();
			Assert.True(manager.GetWorld(1).IsLocked);

			// One more star and a badge make 3 + 1 = 4 stars and 1 badge, which meets both of
			// world 1's thresholds.
			GiveStars(manager.GetLevel(0, 1), 0.5f, true);
			Assert.Equal(4, manager.GetAmountStarsCaptured());
			Assert.Equal(1, manager.GetAmountBadgeCaptured());
			manager.UnlockAllByStarsAndBadge();
			Assert.False(manager.GetWorld(1).IsLocked);
			// Unlocking the world also opens its first level and raises HasUnlockedNewWorld.
			Assert.False(manager.GetLevel(1, 0).IsLocked);
			Assert.True(manager.HasUnlockedNewWorld);
			// Worlds are visited in order, so the next one follows in the same pass.
			Assert.False(manager.GetWorld(2).IsLocked);

			// A locked world 0 has no world before it, so the pass leaves it locked.
			manager.LockAllWorlds();
			manager.UnlockAllByStarsAndBadge();
			Assert.True(manager.GetWorld(0).IsLocked);
		}

		[Fact]
		public void BestScoreAndStarsKeepOnlyImprovementsAndTheBadgeNeverClears()
		{
			// Works on a bare score object, with no manager involved.
			InkMonkeyLevelScoreData score = new InkMonkeyLevelScoreData();
			score.SetScore(100);
			Assert.True(score.isBestScore);
			// An equal score is not a new best, and bestScore stays at 100.
			score.SetScore(100);
			Assert.False(score.isBestScore);
			Assert.Equal(100, score.bestScore);

			// The star thresholds shown here are 0.3 for none, 0.5 for one, 0.7 for two and 1 for
			// all three.
			score.SetPercentFruitCaptured(0.3f);
			Assert.Equal(0, score.GetAmountCapturedStars());
			score.SetPercentFruitCaptured(0.5f);
			Assert.Equal(1, score.GetAmountCapturedStars());
			score.SetPercentFruitCaptured(0.7f);
			Assert.Equal(2, score.GetAmountBestCapturedStars());
			score.SetPercentFruitCaptured(1f);
			Assert.True(score.isAllStarsCaptured);

			// Once the badge is set, SetBadge(false) does not clear it.
			score.SetBadge(true);
			score.SetBadge(false);
			Assert.True(score.badge);
		}

		[Fact]
		public void PreferencesAreWrittenAndReadBack()
		{
			// A preference that was never saved reports LastTutorialViewed as -1.
			JaltaNiaPreference preference = BasePlayerPreference<JaltaNiaPreference>.Get();
			Assert.Equal(-1, preference.LastTutorialViewed);
			preference.SoundFxMute = true;
			preference.VisualizedIntro = 3;
			// Create builds a separate instance, so the values checked below come back from what
			// Save wrote.
			BasePlayerPreference<JaltaNiaPreference>.Save();

			JaltaNiaPreference read = BasePlayerPreference<JaltaNiaPreference>.Create();
			Assert.NotSame(preference, read);
			Assert.True(read.isSoundFxMute);
			Assert.Equal(3, read.VisualizedIntro);

			// A plain file name saves beside the working folder.
			string working = Directory.GetCurrentDirectory();
			// The working folder is restored in the finally block, so a failing write does not
			// leave the process inside SaveFolder.
			Directory.SetCurrentDirectory(SaveFolder);
			try {
				new SerializeHelper<LevelData>().Serialize("level.gdf", new LevelData());
				new SerializebleData().Save("data.xml");
			} finally { Directory.SetCurrentDirectory(working); }
			Assert.True(File.Exists(Path.Combine(SaveFolder, "level.gdf")) && File.Exists(Path.Combine(SaveFolder, "data.xml")));
		}

		[Fact]
		public void InstallCopiesAResourcesFolderToGameDataFiles()
		{
			Resources.root = Path.Combine(SaveFolder, "Resources");
			Directory.CreateDirectory(Path.Combine(Resources.root, "Install", "Levels"));
			File.WriteAllText(Path.Combine(Resources.root, "Install", "Levels", "0.xml"), "<a/>");
			File.WriteAllText(Path.Combine(Resources.root, "Install", "Levels", "1.xml"), "<b/>");

			// Copies each file of Install/Levels into SaveFolder/Levels/0 and changes the
			// extension, so 0.xml becomes 0.gdf with the same content.
			InstallManager.InstallFolderFromResource("Install/Levels", "/Levels/0", ".xml");

			Assert.Equal("<a/>", File.ReadAllText(Path.Combine(SaveFolder, "Levels", "0", "0.gdf")));
			Assert.Equal("<b/>", File.ReadAllText(Path.Combine(SaveFolder, "Levels", "0", "1.gdf")));
		}
	}
}
