/*
 * Drives a running level through simulated taps, drags, key presses and elapsed time. It checks
 * the top bar, the pause, help and score screens, the help popup, the progress reset and the nut
 * generator. Most tests call StartGame, open a level with OpenLevelWith or through the root state
 * machine, and act. They then check ScreensManager flags, TimeManager's pause, objects found in
 * the scene and files under SaveFolder. Tap waits a second after each touch, so the next check
 * sees the screen after its transition. Many tests end by asserting that PlayerLoop.Exceptions is
 * empty, which also fails a test on an error thrown inside the frame loop.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The HUD and the screens over a level: pause, help, score, reset progress.</summary>
	public class ScreenTests : LevelTest
	{
		/// <summary>
		/// Four nuts at the corners (±130, ±220); CollectAll drags monkey i onto fruit i.
		/// </summary>
		static readonly ItemData[] FourFruits = {
			Item("Nut", "Red", -130, -220), Item("Nut", "Yellow", 130, -220), Item("Nut", "Blue", -130, 220), Item("Nut", "Gray", 130, 220)
		};

		/// <summary>
		/// The one-second wait lets the screens slide in or out before the caller checks them.
		/// </summary>
		static void Tap(Component button)
		{
			TouchAt(button.transform.position);
			Seconds(1f);
		}

		/// <summary>
		/// Returns null when no such object exists, which is how the tests check that a screen has
		/// closed.
		/// </summary>
		static T Find<T>() where T : Object
		{
			return (T)Object.FindObjectOfType(typeof(T));
		}

		[Fact]
		public void HudButtonsPauseRestartOpenHelpAndToggleTheTailZoom()
		{
			StartGame();
			// Tail length 1600 and 4 minimum movements, the same values as the LevelData written
			// in the help popup test.
			OpenLevelWith(1600, 4, FourFruits);
			TopBar top = TopBar.Instance;
			ScreensManager screens = ScreensManager.Instance;

			Tap(top.pauseButton);
			Assert.True(screens.pauseIsActive && TimeManager.IsPaused);
			Assert.NotNull(Find<PauseScreen>());
			// The pause button shows sprite 1 while paused and sprite 0 while running.
			Assert.Equal(1, top.pauseButton.Sprite.index);
			Tap(top.pauseButton);
			Assert.False(screens.pauseIsActive || TimeManager.IsPaused);
			Assert.Null(Find<PauseScreen>());
			Assert.Equal(0, top.pauseButton.Sprite.index);

			Tap(top.helpButton);
			Assert.True(screens.helpIsActive && TimeManager.IsPaused);
			Assert.NotNull(Find<HelpScreen>());
			Tap(top.helpButton);
			Assert.False(screens.helpIsActive || TimeManager.IsPaused);

			// A tablet starts with the zoom off; the button turns it on, then off.
			Transform zoom = HudManager.Instance.TailZoom.transform;
			HudManager.Instance.ShowTailZoom();
			Seconds(1f);
			Assert.Equal(Vector3.zero, zoom.localScale);
			Tap(top.tailZoomButton);
			HudManager.Instance.ShowTailZoom();
			Seconds(1f);
			Assert.Equal(Vector3.one, zoom.localScale);
			HudManager.Instance.HideTailZoom();
			Tap(top.tailZoomButton);
			HudManager.Instance.ShowTailZoom();
			Seconds(1f);
			Assert.Equal(Vector3.zero, zoom.localScale);

			// Collecting one fruit scores 1000.
			Drag(0, new Vector3(-130, -220, 0));
			Assert.Equal(1000, ScoreManager.Instance.GetScore());
			Tap(top.pauseButton);
			// Restart is reached through the pause screen; after three seconds time runs again,
			// the score is back to 0 and all four nuts are back.
			Tap(top.restartButton);
			Seconds(3f);
			Assert.False(TimeManager.IsPaused);
			Assert.Equal(0, ScoreManager.Instance.GetScore());
			Assert.Equal(4, LevelContainer.Instance.GetComponentsInChildren<Nut>().Length);
			Assert.True(ItemsManager.Instance.AllItemsReady);
			Assert.Empty(PlayerLoop.Exceptions);
		}
		/// <summary>Ends level 0-0 (or one made of FourFruits) with every fruit collected.</summary>
		static void CollectAll()
		{
			// Drags each monkey onto its own fruit, then waits 1.5 seconds for the score screen to
			// appear.
			for (int i = 0; i < 4; i++) Drag(i, FourFruits[i].Pos);
			Seconds(1.5f);
		}

		[Fact]
		public void EscapeTogglesThePauseScreenButNotOverTheHelpPopupOrTheScoreScreen()
		{
			StartGame();
			Progress.SetLevel(0, 0);
			// Opens level 0-0 from its own saved data through the state machine, instead of
			// through OpenLevelWith.
			Global.RootFMS.ChangeState("GameState");
			Seconds(2f);
			Input.PressKey(KeyCode.Escape);
			Seconds(1f);
			// The first Escape, two seconds into the level, opens neither the help popup nor the
			// pause screen.
			Assert.Null(Find<HelpManager>());
			Assert.False(ScreensManager.Instance.pauseIsActive);
			Seconds(2f);

			Input.PressKey(KeyCode.Escape);
			Seconds(1f);
			Assert.True(ScreensManager.Instance.pauseIsActive && TimeManager.IsPaused);
			Input.PressKey(KeyCode.Escape);
			Seconds(1f);
			Assert.False(ScreensManager.Instance.pauseIsActive || TimeManager.IsPaused);

			CollectAll();
			Assert.True(ScreensManager.Instance.scoreIsActive);
			Input.PressKey(KeyCode.Escape);
			Seconds(1f);
			// While the score screen is up, Escape neither closes it nor opens the pause screen.
			Assert.True(ScreensManager.Instance.scoreIsActive);
			Assert.Null(Find<PauseScreen>());

			// Switching straight between the score and pause screens stops time, then runs it again.
			ScreensManager.Instance.ToggleScreen(ScreenType.PauseScreen);
			Seconds(1f);
			Assert.True(TimeManager.IsPaused);
			ScreensManager.Instance.ToggleScreen(ScreenType.ScoreScreen);
			Seconds(1f);
			Assert.False(TimeManager.IsPaused);
			Assert.Empty(PlayerLoop.Exceptions);
		}
		static BaseButton Button(BaseButton[] buttons, string id)
		{
			// Returns the first button with that id, or null.
			return System.Array.Find(buttons, b => b.id == id);
		}

		static PauseScreen OpenPause()
		{
			Tap(TopBar.Instance.pauseButton);
			return Find<PauseScreen>();
		}

		static List<string> StatesEntered()
		{
			List<string> states = new List<string>();
			// Records the name of each state entered after subscribing; called just before the
			// action, so states[0] is the first state that action enters.
			Global.RootFMS.OnAfterChange += s => states.Add(s.StateName);
			return states;
		}

		[Fact]
		public void ThePauseScreenStopsTimeAndLowersTheMusicUntilClosedAndHomeLeavesUnpaused()
		{
			StartGame();
			OpenLevelWith(1600, 4, FourFruits);
			AudioItem music = Global.SoundTrackAudioManager.GetAudioItemByName("MainSoundTrack");

			PauseScreen pause = OpenPause();
			Seconds(2f);
			// While paused, the time scale is 0 and the music volume 0.3; after closing, they are
			// 1 and 0.6.
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(0.3f, music.Volume, 2);
			// World 0, level 0 is shown as chapter 1, level 1.
			Assert.Equal("Chapter: 1 - Level: 1", pause.levelField.text);
			// Slid aside and back, it still answers touch.
			pause.HideScreen(delegate { });
			Seconds(1f);
			pause.ShowScreen();
			Seconds(1f);
			Tap(TopBar.Instance.pauseButton);
			Seconds(2f);
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(0.6f, music.Volume, 2);

			List<string> states = StatesEntered();
			Tap(Button(OpenPause().buttons, "Home"));
			Seconds(2f);
			Assert.Equal("HomeState", states[0]);
			Assert.False(TimeManager.IsPaused);
		}

		[Fact]
		public void ThePauseScreensSoundTrackButtonMutesTheMusicAndSavesItUntilTappedAgain()
		{
			StartGame();
			OpenLevelWith(1600, 4, FourFruits);
			AudioItem music = Global.SoundTrackAudioManager.GetAudioItemByName("MainSoundTrack");
			BaseButton sound = Button(OpenPause().buttons, "SoundTrack");
			// The mute state is written to this preference file as soon as the button is tapped.
			string preference = SaveFolder + "/PlayerPreference/PlayerPreference.xml";

			Tap(sound);
			Assert.True(music.isMuted);
			// Only the soundtrack is muted; sound effects stay on.
			Assert.False(Global.SoundFxAudioManager.isSoundFxMuted);
			Assert.Contains("<SoundTrackMute>true<", File.ReadAllText(preference));
			Tap(sound);
			Assert.False(music.isMuted);
			Assert.Contains("<SoundTrackMute>false<", File.ReadAllText(preference));
		}

		[Fact]
		public void AStateChangeEndsAPause()
		{
			StartGame();
			OpenLevelWith(1600, 4, FourFruits);
			TimeManager.Pause();
			// The pause is switched on directly, then a state change is made; two seconds later
			// time runs again at scale 1.
			Global.RootFMS.ChangeState("HomeState", "Loader", false);
			Seconds(2f);
			Assert.False(TimeManager.IsPaused);
			Assert.Equal(1f, TimeManager.Scale);
		}

		[Fact]
		public void ThePauseScreenNextButtonMovesOnWhenOpenOtherwiseCountsWhatIsMissing()
		{
			StartGame();
			OpenLevelWith(1600, 4, FourFruits);
			PauseScreen pause = OpenPause();
			// With level 0-1 locked, Next is hidden on 0-0.
			Assert.False(Button(pause.buttons, "Next").gameObject.activeSelf);
			Assert.Equal("02", pause.necesssaryItemsField.text);
			Tap(TopBar.Instance.pauseButton);

			// 24 levels per world, so 0-23 is the last level of world 0. There the missing count
			// refers to golden fruits and uses sprite 0.
			Progress.SetLevel(0, 23);
			pause = OpenPause();
			Assert.Equal("36", pause.necesssaryItemsField.text);
			Assert.Equal("golden fruits\nneeded", pause.instructionsField.text);
			Assert.Equal(0, pause.missingItemSprite.index);
			Tap(TopBar.Instance.pauseButton);

			// Enough fruits for the bonus world: best-path badges are missing instead.
			for (int i = 0; i < 50; i++) Progress.GetLevel(i / 24, i % 24).score.SetPercentFruitCaptured(1f);
			Progress.GetLevel(0, 0).score.SetBadge(true);
			Progress.SetLevel(2, 23);
			pause = OpenPause();
			Assert.Equal("29", pause.necesssaryItemsField.text);
			Assert.Equal("best path\nneeded", pause.instructionsField.text);
			Assert.Equal(1, pause.missingItemSprite.index);
			Tap(TopBar.Instance.pauseButton);
			// More fruits than needed: still the badges.
			Progress.GetLevel(2, 2).score.SetPercentFruitCaptured(1f);
			Assert.Equal("29", OpenPause().necesssaryItemsField.text);
			Tap(TopBar.Instance.pauseButton);

			Progress.SetLevel(0, 0);
			// Unlocking level 0-1 hides the locked marker; Next loads level index 1, resumes time
			// and closes the pause screen.
			Progress.GetLevel(0, 1).locked = false;
			pause = OpenPause();
			Assert.False(pause.NextLevelLockedButton.activeSelf);
			Tap(Button(pause.buttons, "Next"));
			Seconds(2f);
			Assert.Equal(1, LevelsManager.Instance.ActiveLevelIndex);
			Assert.False(TimeManager.IsPaused);
			Assert.Null(Find<PauseScreen>());
			// From the last level of world 0, with world 1 opened, Next moves into world 1.
			Progress.SetLevel(0, 23);
			Progress.GetWorld(1).locked = false;
			Tap(Button(OpenPause().buttons, "Next"));
			Seconds(2f);
			Assert.Equal(1, LevelsManager.Instance.ActiveWorldIndex);
			Assert.Empty(PlayerLoop.Exceptions);
		}
		[Fact]
		public void TheHelpPopupPausesShowsItsPageAndRecordsItAndItsButtonResumesAndStartsTheLevel()
		{
			StartGame();
			// Help is shown on opening, with tutorial 3; saving this as level 0-0's file makes the
			// state change below load it.
			LevelData data = new LevelData { LevelTailLength = 1600, LevelMinimumMovements = 4, showHelpOnOpen = true, tutoriaID = 3 };
			data.ItemsData.AddRange(FourFruits);
			new SerializeHelper<LevelData>().Serialize(SaveFolder + "/Levels/0/0.gdf", data);
			Progress.SetLevel(0, 0);
			Global.RootFMS.ChangeState("GameState");
			// Waits only two frames, so the Escape lands while the popup is still sliding in.
			Frames(2);
			// The back key does nothing while the popup slides in.
			Input.PressKey(KeyCode.Escape);
			Seconds(2f);

			HelpManager help = Find<HelpManager>();
			Assert.True(TimeManager.IsPaused && ScreensManager.Instance.helpPopupIsActive);
			// The popup shows page index 1 of the second atlas, and opening it records 3 as
			// LastTutorialViewed in the preference file.
			Assert.Same(help.Atlases[1], help.target.atlas);
			Assert.Equal(1, help.target.index);
			Assert.Contains("<LastTutorialViewed>3<", File.ReadAllText(SaveFolder + "/PlayerPreference/PlayerPreference.xml"));
			// The level name stays empty while the popup is up and reads Level 1-1 once it is
			// closed.
			Assert.Equal(string.Empty, TopBar.Instance.LevelNameField.text);
			// The switched-off HUD pause button under the popup opens nothing.
			Tap(TopBar.Instance.pauseButton);
			Assert.Null(Find<PauseScreen>());

			Tap(help.button);
			Seconds(1f);
			Assert.Null(Find<HelpManager>());
			Assert.False(TimeManager.IsPaused || ScreensManager.Instance.helpPopupIsActive);
			Assert.Equal("Level 1-1", TopBar.Instance.LevelNameField.text);
			Tap(TopBar.Instance.pauseButton);
			Assert.NotNull(Find<PauseScreen>());
			Assert.Empty(PlayerLoop.Exceptions);
		}

		[Fact]
		public void TheHelpScreenShowsThePagesViewedSoFarAndHidesTheRest()
		{
			StartGame();
			OpenLevelWith(1600, 4, FourFruits);
			// Set in memory just before the help screen opens, so the screen is built from this
			// value.
			BasePlayerPreference<JaltaNiaPreference>.Get().LastTutorialViewed = 1;

			Tap(TopBar.Instance.helpButton);
			HelpScreen help = Find<HelpScreen>();
			HelpScreenImage[] pages = help.container.GetComponentsInChildren<HelpScreenImage>();
			Assert.Equal(new[] { -1, -1, 0 }, System.Array.ConvertAll(pages, p => p.Sprite.index));
			Assert.Equal(-698f, help.scroll.target.transform.localPosition.x);

			Tap(help.closeButton);
			Assert.Null(Find<HelpScreen>());
			// Closing the help screen resumes time.
			Assert.False(TimeManager.IsPaused);
			Assert.Empty(PlayerLoop.Exceptions);
		}
		/// <summary>How far each star has grown, to two decimals.</summary>
		static float[] Stars(ScoreScreen score)
		{
			// Rounds each star's X scale to hundredths; for example, 0.996 × 100 = 99.6 rounds to
			// 100, which gives 1.
			return System.Array.ConvertAll(new[] { score.starNut1, score.starNut2, score.starNut3 }, s => Mathf.Round(s.transform.localScale.x * 100) / 100);
		}

		static int Clones(ScoreScreen score, string name)
		{
			int count = 0;
			// Counts only direct children with the instantiated name.
			foreach (Transform child in score.transform) if (child.name == name + "(Clone)") count++;
			return count;
		}

		[Fact]
		public void TheScoreScreenCountsUpAndSkipJumpsOnceToThreeStarsAndTheBadgesThenSharesAndMovesOn()
		{
			StartGame();
			OpenLevelWith(1600, 4, FourFruits);
			CollectAll();
			ScoreScreen score = Find<ScoreScreen>();
			Seconds(2f);
			// After two seconds the ink bar is still between 0.05 and 0.9, and the high score
			// badge is not yet shown.
			Assert.InRange(score.InkBar.Percent, 0.05f, 0.9f);
			Assert.Equal(Vector3.zero, score.highScoreBadge.transform.localScale);

			// Skip jumps to the end state: full ink bar, three full stars, both badges and one
			// NewLevelBadge.
			Tap(Button(score.buttons, "Skip"));
			Seconds(0.5f);
			Assert.Equal(1f, score.InkBar.Percent);
			Assert.Equal(new[] { 1f, 1f, 1f }, Stars(score));
			Assert.Equal("CONGRATULATIONS!", score.LevelStatusField.text);
			// The score is shown with a thousands separator.
			Assert.Equal("10,500", score.ScoreField.text);
			Assert.Equal("Chapter: 1 - Level: 1 - HIGH SCORE: 10,500", score.LastScoreField.text);
			Assert.Equal(Vector3.one, score.highScoreBadge.transform.localScale);
			Assert.Equal(Vector3.one, score.bestPathBadge.transform.localScale);
			Assert.Equal(1, Clones(score, "NewLevelBadge"));
			Assert.Equal(0, Clones(score, "NewWorldBadge"));
			// A second Skip, followed by a five-second wait, does not add another NewLevelBadge.
			Tap(Button(score.buttons, "Skip"));
			Seconds(5f);
			Assert.Equal(1, Clones(score, "NewLevelBadge"));

			Tap(Button(score.buttons, "Twitter"));
			// The opened URL is escaped, so it is unescaped before looking for the message.
			Assert.Contains("I just made 10,500 points on chapter: 1 - level: 1!", WWW.UnEscapeURL(Application.OpenedURLs[0]));
			Tap(Button(score.buttons, "Next"));
			Seconds(2f);
			Assert.Equal(1, LevelsManager.Instance.ActiveLevelIndex);
			Assert.False(ScreensManager.Instance.scoreIsActive);
			Assert.Null(Find<ScoreScreen>());
			Assert.True(TopBar.Instance.gameObject.activeSelf);
			Assert.Empty(PlayerLoop.Exceptions);
		}
		[Fact]
		public void TheScoreScreenGivesTwoOrOneStarsAtTheThresholdsAndFailsBelowTheFirstThenRestartsOrLists()
		{
			StartGame();
			OpenLevelWith(1600, 4, FourFruits);
			// Three fruits collected, the gray one wasted by red's tail: 75 %.
			for (int i = 0; i < 3; i++) Drag(i, FourFruits[i].Pos);
			Drag(0, FourFruits[3].Pos);
			Seconds(12f);
			ScoreScreen score = Find<ScoreScreen>();
			Assert.Equal(0.75f, score.InkBar.Percent, 3);
			// At 75% there are two stars and AWESOME!, no best-path badge, and a high score badge
			// for the first finish.
			Assert.Equal(new[] { 1f, 1f, 0f }, Stars(score));
			Assert.Equal("AWESOME!", score.LevelStatusField.text);
			Assert.Equal(Vector3.zero, score.bestPathBadge.transform.localScale);
			Assert.Equal(Vector3.one, score.highScoreBadge.transform.localScale);
			Assert.Equal(1, Clones(score, "NewLevelBadge"));

			Tap(Button(score.buttons, "Restart"));
			Seconds(3f);
			Assert.Null(Find<ScoreScreen>());
			Assert.Equal(4, LevelContainer.Instance.GetComponentsInChildren<Nut>().Length);
			// Half the fruits: one star, and no more a high score.
			Drag(0, FourFruits[0].Pos);
			Drag(1, FourFruits[1].Pos);
			// A drag with several points takes monkey 0 through fruit 2 and then fruit 3.
			Drag(0, FourFruits[2].Pos, FourFruits[3].Pos);
			Seconds(12f);
			score = Find<ScoreScreen>();
			// Half the fruits give one star, and a score below the earlier best shows no high
			// score badge.
			Assert.Equal(new[] { 1f, 0f, 0f }, Stars(score));
			Assert.Equal("KEEP'EM COMMING!", score.LevelStatusField.text);
			Assert.Equal(Vector3.zero, score.highScoreBadge.transform.localScale);

			Tap(Button(score.buttons, "Restart"));
			Seconds(3f);
			// Played as the last level before a locked bonus world, with more fruits than it needs.
			for (int i = 0; i < 51; i++) Progress.GetLevel(i / 24, i % 24).score.SetPercentFruitCaptured(1f);
			Progress.SetLevel(2, 23);
			Drag(0, FourFruits[1].Pos, FourFruits[3].Pos, FourFruits[2].Pos);
			Seconds(4f);
			score = Find<ScoreScreen>();
			Assert.Equal("best path\nneeded", score.instructionsField.text);
			// Either of the two status texts is accepted.
			Assert.Contains(score.LevelStatusField.text, new[] { "NO FRUITS FOR YOU", "THAT'S ... EMPTY!" });
			Assert.False(score.InkBar.gameObject.activeSelf);
			Assert.False(Button(score.buttons, "Twitter").gameObject.activeSelf);
			Assert.Equal(new[] { 0f, 0f, 0f }, Stars(score));
			Assert.Empty(PlayerLoop.Exceptions);

			List<string> states = StatesEntered();
			Tap(Button(score.buttons, "List"));
			Seconds(2f);
			Assert.Equal("LevelSelectorState", states[0]);
			Assert.False(TimeManager.IsPaused);
		}
		[Fact]
		public void ResettingProgressAsksFirstThenReinstallsTheEditionsFilesAndRestartsTheGame()
		{
			// Registers the scene builder, so that the restart after the reset has a scene to
			// load.
			Application.RegisterLevel(Example.Scene.Name, () => Example.Scene.Build());
			StartGame();
			OpenLevelWith(1600, 4, FourFruits);
			// Level 0-1 is unlocked and saved, so that the reset can be seen locking it again.
			Progress.GetLevel(0, 1).locked = false;
			Progress.Save();
			// The full edition's install folder in the repository; the reset must copy its files
			// over the saved ones.
			string install = Path.Combine(RepoRoot(), "src", "Resources", "Install", "Full");

			PauseScreen pause = OpenPause();
			BaseButton reset = Button(pause.buttons, "Reset");
			Tap(reset);
			// The pause screen's buttons are off under the box: Home does not leave.
			List<string> states = StatesEntered();
			Tap(Button(pause.buttons, "Home"));
			Seconds(2f);
			// While the confirmation box is up, Home enters no state.
			Assert.Empty(states);
			Tap(Find<ConfirmationBox>().cancelButton);
			Assert.Null(Find<ConfirmationBox>());

			Tap(reset);
			Tap(Find<ConfirmationBox>().confirmButton);
			// The first confirm rewrites the progress file and the level file with the install
			// copies.
			Assert.Equal(File.ReadAllText(install + "/LevelManager/LevelManager.xml"), File.ReadAllText(SaveFolder + "/LevelManager/LevelManager.gdf"));
			Assert.Equal(File.ReadAllText(install + "/Tablet/Levels/0/0.xml"), File.ReadAllText(SaveFolder + "/Levels/0/0.gdf"));
			MainGame before = MainGame.instance;
			// The second confirm restarts the game: GameState is gone, MainGame is a new instance,
			// level 0-1 is locked again and the intro state is active.
			Tap(Find<ConfirmationBox>().confirmButton);
			Assert.Null(Find<GameState>());
			Assert.NotSame(before, MainGame.instance);
			Assert.True(Progress.GetLevel(0, 1).locked);
			Assert.Equal("AndroidIntroState", Global.RootFMS.GetActiveState().StateName);

			// The restarted game plays: time runs and the monkeys answer.
			OpenLevel(0, 1);
			Drag(0, new Vector3(-200, -300, 0));
			// One drag counts as one movement.
			Assert.Equal(1, MovementCounter.Instance.Count);
			Assert.Empty(PlayerLoop.Exceptions);
		}
		[Fact]
		public void ScoreButtonsGoToTheNextLevelOnlyWhenThereIsOneAndHomeLeaves()
		{
			StartGame();
			OpenLevelWith(1600, 4, FourFruits);
			// ScoreButtons is built on its own, with no score screen around it.
			GameObject go = new GameObject("ScoreButtons");
			go.SetActive(false);
			ScoreButtons score = go.AddComponent<ScoreButtons>();
			score.buttons = Buttons(go.transform, -300, "Home", "List", "Next");
			go.SetActive(true);

			Progress.GetLevel(0, 1).locked = false;
			Tap(Button(score.buttons, "Next"));
			Seconds(2f);
			Assert.Equal(1, LevelsManager.Instance.ActiveLevelIndex);
			// From level 0-23 there is no open next level, so Next loads nothing and the active
			// level index stays 1.
			Progress.SetLevel(0, 23);
			Tap(Button(score.buttons, "Next"));
			Assert.Equal(1, LevelsManager.Instance.ActiveLevelIndex);
			Assert.Empty(PlayerLoop.Exceptions);

			List<string> states = StatesEntered();
			Tap(Button(score.buttons, "Home"));
			Seconds(2f);
			Assert.Equal("HomeState", states[0]);
		}
		[Fact]
		public void GeneratedNutsFallFasterEachFrameComeBackToTheTopAndGoOnceStopped()
		{
			StartGame();
			OpenLevelWith(1600, 4, FourFruits);
			NutGenerator generator = new GameObject("Generator").AddComponent<NutGenerator>();
			generator.Amount = 2;
			// An Amount of 2 gives two particles after one second.
			generator.StartGenerator();
			Seconds(1f);
			Assert.Equal(2, generator.GetComponentsInChildren<NutParticle>().Length);

			Transform nut = generator.GetComponentInChildren<NutParticle>().transform;
			float[] y = new float[3];
			for (int i = 0; i < 3; i++) {
				y[i] = nut.localPosition.y;
				Frames(1);
			}
			// Each frame's drop is larger than the one before, so the nut speeds up as it falls.
			Assert.True(y[1] - y[2] > y[0] - y[1] && y[0] > y[1]);
			float last = nut.localPosition.y;
			// Steps frames until y stops falling, at most 100 frames; the nut then sits back at 0
			// after having gone below -700.
			for (int i = 0; i < 100 && nut.localPosition.y <= last; i++) {
				last = nut.localPosition.y;
				Frames(1);
			}
			Assert.True(last < -700f);
			Assert.Equal(0f, nut.localPosition.y);
			Assert.True(generator.LimitAchieved);
			Seconds(2f);
			Assert.Equal(2, generator.GetComponentsInChildren<NutParticle>().Length);

			// Stopping removes all particles within three seconds, and starting again spawns two
			// new ones.
			generator.StopGenerator();
			Seconds(3f);
			Assert.Empty(generator.GetComponentsInChildren<NutParticle>());
			generator.StartGenerator();
			Seconds(1f);
			Assert.Equal(2, generator.GetComponentsInChildren<NutParticle>().Length);
			Assert.Empty(PlayerLoop.Exceptions);
		}
	}
}
