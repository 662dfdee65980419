/*
 * Drives the game's menu states end to end. Each test builds the layouts it needs from GameObjects
 * and registers them under the resource paths the states are loaded from, always before GoHome
 * starts the first scene. The test then touches buttons, presses keys or swipes, advancing frames
 * and seconds between steps. GoHome chains a recorder onto the state machine's OnAfterChange, so
 * entered lists every state entered afterwards. Assertions read the active state, sprite states,
 * opened URLs, debug messages and the saved progress file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FMSMachine;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>
	/// The menu states as the game drives them: layouts built in code and registered where FMS loads
	/// them, the first scene started, and buttons touched through the stand-in's input.
	/// </summary>
	public class MenuTests : GameTest
	{
		/// <summary>
		/// Empty until GoHome hooks the recorder in; after that it lists the names of entered
		/// states in order.
		/// </summary>
		readonly List<string> entered = new List<string>();

		static string State { get { return Global.RootFMS.GetActiveState().StateName; } }

		static FMSState Active { get { return Global.RootFMS.GetActiveState(); } }

		/// <summary>Starts the first scene and waits until HomeState is up and the Loader gone.</summary>
		void GoHome(bool free = false)
		{
			// The flag selects the free edition of the scene.
			Example.Scene.Build(free);
			Frames(1);
			// Waits up to 600 frames for HomeState to be active with no Loader left. The assert
			// after it fails the test if that never happens.
			for (int i = 0; i < 600 && (State != "HomeState" || Object.FindObjectOfType(typeof(Loader)) != null); i++) Frames(1);
			Assert.Equal("HomeState", State);
			// The existing handler is kept and called before recording, so the machine's own
			// reactions still run. States passed through on the way to HomeState are not recorded,
			// because the hook is added only now.
			Action<FMSState> after = Global.RootFMS.OnAfterChange;
			Global.RootFMS.OnAfterChange = delegate(FMSState s) { after(s); entered.Add(s.StateName); };
		}

		static void Go(string state)
		{
			// One frame lets the new state start before the caller inspects it.
			Global.RootFMS.ChangeState(state);
			Frames(1);
		}

		static void Touch(Component button)
		{
			TouchAt(button.transform.position);
			// Half a second gives the touched button time to act before the caller asserts.
			Seconds(0.5f);
		}

		// ---- layouts ----

		static GameObject Root(string name)
		{
			GameObject go = new GameObject(name);
			// Roots start inactive, so the Awake methods of components added while building do not
			// run until Register activates the root with every field set.
			go.SetActive(false);
			return go;
		}

		static GameObject Child(GameObject parent, string name, float x = 0, float y = 0)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			go.transform.localPosition = new Vector3(x, y, 0);
			return go;
		}

		static void Register(string path, GameObject root)
		{
			Resources.Register(path, root);
			// The root is activated only after it is registered at its path.
			root.SetActive(true);
		}

		static T Button<T>(GameObject go, string id) where T : Touchable
		{
			// The sprite, renderer and 100 by 100 collider let a touch at the object's position
			// hit it. HomeButton looks buttons up by the id.
			go.AddComponent<exSprite>();
			go.AddComponent<MeshRenderer>();
			go.AddComponent<BoxCollider>().size = new Vector3(100, 100, 10);
			T button = go.AddComponent<T>();
			button.id = id;
			return button;
		}

		static BaseButton Button(GameObject parent, string id, float x, float y)
		{
			return Button<BaseButton>(Child(parent, id, x, y), id);
		}

		static exSpriteStateController States(GameObject go, params string[] names)
		{
			// There is one atlas element and one state per name, both in the same order. Element
			// index i therefore names state i, which is what StateOf relies on to read the current
			// state back.
			exAtlas atlas = new exAtlas();
			atlas.elements = new exAtlas.Element[names.Length];
			exSpriteStateController ctrl = go.AddComponent<exSpriteStateController>();
			ctrl.states = new List<exSpriteState>();
			for (int i = 0; i < names.Length; i++) {
				atlas.elements[i] = new exAtlas.Element { name = names[i] };
				ctrl.states.Add(new exSpriteState { name = names[i], textureName = names[i] });
			}
			exSprite sprite = go.GetComponent<exSprite>();
			(sprite != null ? sprite : go.AddComponent<exSprite>()).atlas = atlas;
			return ctrl;
		}

		static string StateOf(exSpriteStateController ctrl)
		{
			exSprite sprite = ctrl.GetComponent<exSprite>();
			// A negative index means no element is selected and gives null. Otherwise the name of
			// the selected atlas element is returned.
			return sprite.index < 0 ? null : sprite.atlas.elements[sprite.index].name;
		}

		static Scrollable Scroll(GameObject parent, GameObject target)
		{
			Scrollable scroll = Child(parent, "Scroll").AddComponent<Scrollable>();
			scroll.target = target;
			// The pagination sits 450 below the scroll. Its dots are spaced 40 apart and come from
			// a Dot prefab with On and Off states.
			GameObject dots = Child(parent, "Pagination", 0, -450);
			scroll.pagination = dots.AddComponent<PaginationController>();
			scroll.pagination.itemDistance = new Vector3(40, 0, 0);
			GameObject dot = Child(dots, "Dot");
			scroll.pagination.paginationPrefab = Button<PaginationItem>(dot, null);
			scroll.pagination.paginationPrefab.state = States(dot, "On", "Off");
			return scroll;
		}

		static PaginationItem[] Dots(Scrollable scroll)
		{
			return scroll.pagination.GetComponentsInChildren<PaginationItem>();
		}

		static HomeState HomeLayout()
		{
			GameObject root = Root("HomeState");
			HomeState home = root.AddComponent<HomeState>();
			home.freePlate = Child(root, "FreePlate").AddComponent<exSprite>();
			home.TopLeftButtons = Child(root, "TopLeft");
			home.TopRightButtons = Child(root, "TopRight");
			home.BottomCenterButtons = Child(root, "BottomCenter");
			string[] ids = { "Play", "Credits", "Facebook", "Twitter", "GameCenter", "ShowBonusContent", "BuyFullVersionHome" };
			home.buttons = new BaseButton[ids.Length];
			// Button i sits at x = -300 + 100 × i on the row y = 300, so Play is at -300 and
			// BuyFullVersionHome at 300.
			for (int i = 0; i < ids.Length; i++) home.buttons[i] = Button(root, ids[i], -300 + 100 * i, 300);
			Register("Game/States/HomeState", root);
			return home;
		}

		static BaseButton HomeButton(string id)
		{
			// The cast requires HomeState to be active. The method returns null when no button has
			// the id.
			foreach (BaseButton b in ((HomeState)Active).buttons) if (b.id == id) return b;
			return null;
		}

		static void WorldLayout()
		{
			GameObject root = Root("WorldSelectorState");
			WorldSelectorState state = root.AddComponent<WorldSelectorState>();
			GameObject content = Child(root, "Worlds");
			state.scroll = Scroll(root, content);
			state.worlds = new WorldItemController[4];
			for (int i = 0; i < 4; i++) {
				// Worlds are 698 apart along x inside the Worlds object, which is the scroll
				// target, so one page of scrolling is 698. Each world's id is its index as text.
				GameObject w = Child(content, "World" + i, 698 * i, 0);
				w.AddComponent<ButtonAnimation>();
				state.worlds[i] = Button<WorldItemController>(w, i.ToString());
				state.worlds[i].locker = Child(w, "Locker").AddComponent<exSprite>();
				GameObject need = Child(w, "Necessary");
				need.AddComponent<WorldNecessary>().LabelStarNecessary = Child(need, "Stars").AddComponent<exSpriteFont>();
			}
			Register("Game/States/WorldSelectorState", root);
		}

		static void IntroStoryLayout(string name)
		{
			GameObject root = Root(name);
			Animation anim = root.AddComponent<Animation>();
			// A single 12-second clip named "Default Take" gives the story a fixed length.
			// IntroStoryState and FinalState share this layout, including its Skip button at (300,
			// 450).
			anim.AddClip(new AnimationClip { length = 12f }, "Default Take");
			BaseButton skip = Button(root, "Skip", 300, 450);
			if (name == "IntroStoryState") {
				IntroStoryState state = root.AddComponent<IntroStoryState>();
				state.historyAnim = anim;
				state.skipButton = skip;
			} else {
				FinalState state = root.AddComponent<FinalState>();
				state.historyAnim = anim;
				state.skipButton = skip;
			}
			Register("Game/States/" + name, root);
		}

		static void LevelLayout()
		{
			GameObject root = Root("LevelSelectorState");
			LevelSelectorState state = root.AddComponent<LevelSelectorState>();
			GameObject levels = Child(root, "Levels", -145, 252);
			state.controller = levels.AddComponent<LevelsController>();
			state.controller.scroll = Scroll(root, levels);
			// This single Level item is the template set on levelInstance. The tests later find
			// items named "Level - n" under the Levels object.
			GameObject item = Child(levels, "Level");
			Button<BaseButton>(item, "Level");
			LevelItemController level = item.AddComponent<LevelItemController>();
			level.locker = Child(item, "Locker").AddComponent<exSprite>();
			level.bgItem = States(Child(item, "Background"), "Normal", "Gold");
			level.bestPath = States(Child(item, "BestPath"), "Empty", "Full");
			level.indexLevel = Child(item, "Index").AddComponent<exSpriteFont>();
			level.labelNecessary = Child(item, "Necessary").AddComponent<exSpriteFont>();
			GameObject nuts = Child(item, "Nuts");
			level.fruitController = nuts.AddComponent<NutController>();
			level.fruitController.nuts = new exSpriteStateController[3];
			// Each of the three nuts can show Enable or Disable.
			for (int i = 0; i < 3; i++) level.fruitController.nuts[i] = States(Child(nuts, "Nut" + i), "Enable", "Disable");
			state.controller.levelInstance = level;
			Register("Game/States/LevelSelectorState", root);

			// GameState itself waits for the gameplay classes; a bare state stands in for its layout.
			GameObject game = Root("GameState");
			game.AddComponent<FMSState>();
			Register("Game/States/GameState", game);
		}

		// ---- home ----

		[Fact]
		public void HomePlayAndCreditsLeaveThroughTheLoader()
		{
			HomeLayout();
			WorldLayout();
			GoHome();

			// Credits leads to CreditsState. After going back home, Play leads to
			// WorldSelectorState, whose layout is built in this test.
			Touch(HomeButton("Credits"));
			Assert.Equal("CreditsState", State);
			Go("HomeState");
			Touch(HomeButton("Play"));
			Assert.Equal("WorldSelectorState", State);
			Assert.Empty(PlayerLoop.Exceptions);
		}

		[Fact]
		public void HomeShareButtonsOpenTheirUrlsWithEveryValueEscaped()
		{
			HomeLayout();
			GoHome();

			Touch(HomeButton("Facebook"));
			Touch(HomeButton("Twitter"));

			// Each query must contain no space, and every pair must split on '=' into exactly two
			// parts. An unescaped space or '=' in a value would fail one of these checks.
			Assert.Equal(2, Application.OpenedURLs.Count);
			Assert.StartsWith("http://www.facebook.com/dialog/feed?", Application.OpenedURLs[0]);
			Assert.StartsWith("http://www.twitter.com/share?", Application.OpenedURLs[1]);
			foreach (string url in Application.OpenedURLs) {
				// The query is everything after the first '?'.
				string query = url.Substring(url.IndexOf('?') + 1);
				Assert.DoesNotContain(" ", query);
				foreach (string pair in query.Split('&')) Assert.Equal(2, pair.Split('=').Length);
			}
		}

		[Fact]
		public void FreeHomesBuyButtonOpensTheFullGamesStore()
		{
			HomeLayout();
			GoHome(true);

			Touch(HomeButton("BuyFullVersionHome"));
			// In the free edition, exactly one URL is expected to open.
			Assert.Equal(new[] { "http://www.game.example/store/googleplay" }, Application.OpenedURLs);
		}

		[Fact]
		public void HomeSignsInAndGameCenterShowsTheLeaderboardThoughItsButtonIsHidden()
		{
			HomeLayout();
			GoHome();

			// Reaching HomeState logs an authentication request, but the user stays
			// unauthenticated, so the GameCenter button is hidden. HandleTouch is called on it
			// directly and still shows the leaderboard.
			Assert.Contains("Social.localUser.Authenticate", Debug.Messages);
			Assert.False(SocialHelper.Get().IsAuthenticate);
			BaseButton gameCenter = HomeButton("GameCenter");
			Assert.False(gameCenter.gameObject.activeSelf);
			((HomeState)Active).HandleTouch(gameCenter);
			Assert.Contains("Social.ShowLeaderboardUI", Debug.Messages);

			bool? signedIn = null, reported = null;
			// While the user is not signed in, both callbacks are expected to report false, and a
			// null callback is passed to show it is accepted without an exception.
			SocialHelper.Get().Authenticate(delegate(bool ok) { signedIn = ok; });
			SocialHelper.Get().ReportScore(120, "ranking_set0", delegate(bool ok) { reported = ok; });
			SocialHelper.Get().ReportScore(120, "ranking_set0", null);
			Assert.False(signedIn.Value);
			Assert.False(reported.Value);
		}

		[Fact]
		public void BonusContentShowsOnlyWithItsPreferenceAndLeadsToFinalBonus()
		{
			HomeLayout();
			FinalBonusLayout();
			GoHome();
			// The bonus button is hidden by default. After the preference is set, the test leaves
			// and re-enters HomeState before checking the button again.
			Assert.False(HomeButton("ShowBonusContent").gameObject.activeSelf);

			BasePlayerPreference<JaltaNiaPreference>.Get().ShowBonusContent = true;
			Go("CreditsState");
			Go("HomeState");
			BaseButton bonus = HomeButton("ShowBonusContent");
			Assert.True(bonus.gameObject.activeSelf);
			Touch(bonus);
			Assert.Equal("FinalBonusState", State);
		}

		[Fact]
		public void EscapeTogglesTheQuitBoxAndConfirmingQuits()
		{
			GameObject root = Root("ConfirmationBox");
			ConfirmationBox layout = root.AddComponent<ConfirmationBox>();
			layout.confirmButton = Button(root, "confirm", -100, -100);
			layout.cancelButton = Button(root, "cancel", 100, -100);
			layout.messageField = Child(root, "Message").AddComponent<exSpriteFont>();
			// The quit box is registered under its prefab path before home starts.
			Register("Prefabs/Interface/ConfirmationBox", root);
			HomeLayout();
			GoHome();

			// The first Escape opens the box and the second closes it without quitting. After 0.6
			// seconds more, a third Escape reopens it, and confirm then quits.
			Input.PressKey(KeyCode.Escape);
			Seconds(0.6f);
			Assert.NotNull(Object.FindObjectOfType(typeof(ConfirmationBox)));
			Input.PressKey(KeyCode.Escape);
			Seconds(0.6f);
			Assert.Null(Object.FindObjectOfType(typeof(ConfirmationBox)));
			Assert.False(Application.isQuitting);

			Input.PressKey(KeyCode.Escape);
			Seconds(0.6f);
			ConfirmationBox box = (ConfirmationBox)Object.FindObjectOfType(typeof(ConfirmationBox));
			Touch(box.confirmButton);
			Assert.True(Application.isQuitting);
		}

		// ---- worlds ----

		[Fact]
		public void WorldsShowTheirLocksAndOnlyAnUnlockedWorldOpens()
		{
			WorldLayout();
			IntroStoryLayout("IntroStoryState");
			GoHome();
			Go("WorldSelectorState");
			WorldItemController[] worlds = ((WorldSelectorState)Active).worlds;

			// World 0 starts unlocked with no requirement shown. World 1 is locked and shows its
			// star requirement, and there is one dot per world.
			Assert.False(worlds[0].locker.gameObject.activeSelf);
			Assert.False(worlds[0].worldNecessary.gameObject.activeSelf);
			Assert.True(worlds[1].locker.gameObject.activeSelf);
			Assert.Equal("36", worlds[1].worldNecessary.LabelStarNecessary.text);
			Assert.Equal(4, Dots(((WorldSelectorState)Active).scroll).Length);

			// Touching the locked world leaves the selector active, while touching world 0 opens
			// the story.
			Touch(worlds[1]);
			Assert.Equal("WorldSelectorState", State);
			Touch(worlds[0]);
			Assert.Equal("IntroStoryState", State);
			Assert.Empty(PlayerLoop.Exceptions);
		}

		[Fact]
		public void WorldZeroPlaysTheIntroStoryOnTheFirstAndEveryThirdVisit()
		{
			WorldLayout();
			IntroStoryLayout("IntroStoryState");
			LevelLayout();
			GoHome();

			List<string> seen = new List<string>();
			// World 0 is entered four times from the selector. Visits 1 and 4 show the story, and
			// visits 2 and 3 go straight to the levels, while the preference counts all four.
			for (int visit = 0; visit < 4; visit++) {
				Go("WorldSelectorState");
				Touch(((WorldSelectorState)Active).worlds[0]);
				seen.Add(State);
			}
			Assert.Equal(new[] { "IntroStoryState", "LevelSelectorState", "LevelSelectorState", "IntroStoryState" }, seen);
			Assert.Equal(4, BasePlayerPreference<JaltaNiaPreference>.Get().VisualizedIntro);
		}

		static void Swipe(float dx)
		{
			// The touch begins at (500, 800), reaches half of dx on the Moved frame and all of dx
			// on Ended. A positive dx drags left toward the next page, and the 0.7 seconds let the
			// page settle.
			Vector2 start = new Vector2(500, 800);
			Input.SetTouch(start, TouchPhase.Began);
			Frames(1);
			Input.SetTouch(start - new Vector2(dx * 0.5f, 0), TouchPhase.Moved);
			Frames(1);
			Input.SetTouch(start - new Vector2(dx, 0), TouchPhase.Ended);
			Seconds(0.7f);
		}

		[Fact]
		public void ASwipeBeyondTheThresholdTurnsThePageWithinTheFirstAndLast()
		{
			WorldLayout();
			GoHome();
			Go("WorldSelectorState");
			Scrollable scroll = ((WorldSelectorState)Active).scroll;
			Transform worlds = scroll.target.transform;

			// A swipe of 150 leaves the page at 0, and -300 on the first page also stays there. A
			// swipe of 300 moves to -698 and lights dot 1. Three more stop at -3 × 698, the last
			// of four pages, and -300 goes back to -2 × 698.
			Swipe(150);
			Assert.Equal(0f, worlds.localPosition.x, 1);
			Swipe(-300);
			Assert.Equal(0f, worlds.localPosition.x, 1);
			Swipe(300);
			Assert.Equal(-698f, worlds.localPosition.x, 1);
			Assert.Equal("On", StateOf(Dots(scroll)[1].state));
			Swipe(300);
			Swipe(300);
			Swipe(300);
			Assert.Equal(-3 * 698f, worlds.localPosition.x, 1);
			Swipe(-300);
			Assert.Equal(-2 * 698f, worlds.localPosition.x, 1);
		}

		[Fact]
		public void FreeEditionsExtraWorldPageOpensTheFullGamesStore()
		{
			GameObject banner = Root("FreeWorldSelectorItem");
			banner.AddComponent<BtnGetFull>();
			Register("Game/Free/FreeWorldSelectorItem", banner);
			WorldLayout();
			GoHome(true);
			// The store URL is set before the selector is entered.
			Global.FULL_GOOGLE_PLAY_GAME_URL = "market://details?id=full.game";
			Go("WorldSelectorState");
			WorldSelectorState state = (WorldSelectorState)Active;

			PaginationItem[] dots = Dots(state.scroll);
			// In the free edition, three pages are expected. Moving to dot 2 centres worlds[2] at
			// x 0, and touching it opens the URL set above. worlds[3] is destroyed, which Unity's
			// == null reports.
			Assert.Equal(3, dots.Length);
			dots[2].InternalTouch();
			Seconds(0.7f);
			Assert.Equal(0f, state.worlds[2].transform.position.x, 1);
			Touch(state.worlds[2]);
			Assert.Equal(new[] { "market://details?id=full.game" }, Application.OpenedURLs);
			Assert.True(state.worlds[3] == null);
		}

		// ---- intro ----

		[Fact]
		public void IntroStoryLeavesForLevelsOnceBySkipEscapeOrTheClipsEnd()
		{
			IntroStoryLayout("IntroStoryState");
			LevelLayout();
			GoHome();

			Go("IntroStoryState");
			// The story is left by three routes: Skip after 3.5 seconds, Escape, and the end of
			// the clip. By 13.5 seconds the story is still showing, and one second later the
			// levels are up.
			Seconds(3.5f);
			Touch(((IntroStoryState)Active).skipButton);
			Assert.Equal("LevelSelectorState", State);

			Go("IntroStoryState");
			Input.PressKey(KeyCode.Escape);
			Frames(1);
			Assert.Equal("LevelSelectorState", State);

			Go("IntroStoryState");
			Seconds(13.5f);
			Assert.Equal("IntroStoryState", State);
			Seconds(1f);
			Assert.Equal("LevelSelectorState", State);
			// Each route enters LevelSelectorState once, so three entries are counted in all.
			Assert.Equal(3, entered.FindAll(s => s == "LevelSelectorState").Count);
		}

		[Fact]
		public void IntroPlaysTheMovieAndGoesHome()
		{
			// No layout is built for IntroState. The movie is recorded as played, and a second
			// later the state returns home.
			GoHome();
			Go("IntroState");
			Assert.Contains("intro_full.mp4", Handheld.PlayedMovies);
			Seconds(1f);
			Assert.Equal("HomeState", State);
		}

		// ---- levels ----

		[Fact]
		public void LevelsShowSixAPageWithLocksStarsGoldAndBadgeAsSaved()
		{
			LevelLayout();
			GoHome();
			BaseWorld<InkMonkeyLevelScoreData> world = LevelManager<InkMonkeyLevelScoreData>.Get().GetWorld(0);
			// The in-memory save is edited before the selector opens. Level 0 is completed with
			// three stars and the badge. Level 1 is unlocked with its first and third stars.
			world.levels[0].completed = true;
			world.levels[0].score.bestStarsCaptured = new[] { true, true, true };
			world.levels[0].score.badge = true;
			world.levels[1].completed = true;
			world.levels[1].locked = false;
			world.levels[1].score.bestStarsCaptured = new[] { true, false, true };
			Go("LevelSelectorState");
			Transform levels = ((LevelSelectorState)Active).controller.transform;

			// Item names are one-based while the levels array is zero-based, and the index text is
			// padded to two digits.
			LevelItemController first = levels.Find("Level - 1").GetComponent<LevelItemController>();
			Assert.Equal("01", first.indexLevel.text);
			Assert.Equal("Gold", StateOf(first.bgItem));
			Assert.Equal("Full", StateOf(first.bestPath));
			Assert.False(first.locker.gameObject.activeSelf);

			LevelItemController second = levels.Find("Level - 2").GetComponent<LevelItemController>();
			Assert.Equal("Normal", StateOf(second.bgItem));
			Assert.NotEqual("Full", StateOf(second.bestPath));
			Assert.Equal(new[] { "Enable", "Disable", "Enable" }, Array.ConvertAll(second.fruitController.nuts, StateOf));

			LevelItemController third = levels.Find("Level - 3").GetComponent<LevelItemController>();
			// The locked third level hides its nuts and best path and shows its requirement label.
			Assert.True(third.locker.gameObject.activeSelf);
			Assert.False(third.fruitController.gameObject.activeSelf);
			Assert.False(third.bestPath.gameObject.activeSelf);
			Assert.Equal("004", third.labelNecessary.text);

			// Level 7 sits one page, 698, to the right of level 1 on the same row, as six levels
			// fill each page.
			Vector3 seventh = levels.Find("Level - 7").localPosition;
			Assert.Equal(698f, seventh.x - levels.Find("Level - 1").localPosition.x, 1);
			Assert.Equal(levels.Find("Level - 1").localPosition.y, seventh.y, 1);
			Assert.Equal(4, Dots(((LevelSelectorState)Active).controller.scroll).Length);
		}

		[Fact]
		public void TouchingAPageDotMovesTheLevelsToThatPage()
		{
			LevelLayout();
			GoHome();
			Go("LevelSelectorState");
			LevelsController controller = ((LevelSelectorState)Active).controller;
			// The start is read after the state opens, so the Levels offset of -145 is included.
			// Dot 2 then moves the levels by 2 × 698.
			float start = controller.transform.localPosition.x;

			PaginationItem[] dots = Dots(controller.scroll);
			dots[2].InternalTouch();
			Seconds(0.7f);

			Assert.Equal(start - 2 * 698f, controller.transform.localPosition.x, 1);
			Assert.Equal("On", StateOf(dots[2].state));
			Assert.Equal("Off", StateOf(dots[0].state));
		}

		[Fact]
		public void TouchingAnUnlockedLevelSavesItAndStartsTheGameWhileALockedOneDoesNothing()
		{
			LevelLayout();
			GoHome();
			// Level index 1 is "Level - 2". "Level - 3" stays locked, and touching it changes
			// nothing.
			LevelManager<InkMonkeyLevelScoreData>.Get().GetWorld(0).levels[1].locked = false;
			Go("LevelSelectorState");
			Transform levels = ((LevelSelectorState)Active).controller.transform;

			Touch(levels.Find("Level - 3"));
			Assert.Equal("LevelSelectorState", State);
			Touch(levels.Find("Level - 2"));

			Assert.Equal("GameState", State);
			Assert.Equal(1, LevelManager<InkMonkeyLevelScoreData>.Get().GetCurrentLevel().index);
			// The save is read from disk to confirm that touching the level wrote it.
			string saved = File.ReadAllText(Path.Combine(SaveFolder, "LevelManager", "LevelManager.gdf"));
			Assert.Contains("levelTitle=\"Level 1-2\" completed=\"false\" locked=\"false\"", saved);
		}

		// ---- credits and final states ----

		[Fact]
		public void CreditsScrollLoopAndFollowADrag()
		{
			GameObject root = Root("CreditsState");
			root.AddComponent<CreditsState>();
			CreditsScroller layout = Child(root, "Credits").AddComponent<CreditsScroller>();
			// With speed 5, ten frames raise the credits by 50, so 5 a frame. Ten more frames
			// bring the total to 100, the height, and the loop puts the credits back below start +
			// 50.
			layout.speed = 5f;
			layout.height = 100f;
			Register("Game/States/CreditsState", root);
			GoHome();
			Go("CreditsState");
			Transform credits = Active.transform.Find("Credits");

			float start = credits.position.y;
			Frames(10);
			Assert.Equal(start + 50f, credits.position.y, 1);
			Frames(10);
			Assert.True(credits.position.y < start + 50f);
			float before = credits.position.y;
			// A touch moving by 30 in y is expected to shift the credits by 30 in that frame.
			Input.SetTouch(Vector2.zero, new Vector2(0, 30), TouchPhase.Moved);
			Frames(1);
			Assert.Equal(before + 30f, credits.position.y, 1);
		}

		[Fact]
		public void FinalStateAsksForARatingAndLeavesForCreditsOnce()
		{
			IntroStoryLayout("FinalState");
			GoHome();
			Go("FinalState");
			Seconds(3.5f);

			// Skip is touched and Escape pressed in the same frame, yet entered shows CreditsState
			// entered only once, and the rating alert is logged.
			TouchAt(((FinalState)Active).skipButton.transform.position);
			Input.PressKey(KeyCode.Escape);
			Seconds(13f);

			Assert.Equal("CreditsState", State);
			Assert.Equal(new[] { "FinalState", "CreditsState" }, entered);
			Assert.Contains("Appirater.ShowRatingAlert", Debug.Messages);

			Go("FinalState");
			Seconds(13.5f);
			Assert.Equal("FinalState", State);
			Seconds(1f);
			Assert.Equal("CreditsState", State);
		}

		[Fact]
		public void FreeFinalStateShowsTheRunningPlatformsStores()
		{
			GameObject root = Root("FreeFinalState");
			// The store entries are expected to show or hide by the platform this run reports.
			FreeFinalState layout = root.AddComponent<FreeFinalState>();
			layout.appStore = Child(root, "AppStore");
			layout.googlePlay = Child(root, "GooglePlay");
			layout.blackBerryWorld = Child(root, "BlackBerryWorld");
			layout.amazonStore = Child(root, "AmazonStore");
			Register("Game/States/FreeFinalState", root);
			GoHome(true);
			Go("FreeFinalState");
			FreeFinalState state = (FreeFinalState)Active;

			Assert.True(state.googlePlay.activeSelf);
			Assert.True(state.amazonStore.activeSelf);
			Assert.False(state.appStore.activeSelf);
			Assert.False(state.blackBerryWorld.activeSelf);
		}

		static void FinalBonusLayout()
		{
			GameObject root = Root("FinalBonusState");
			FinalBonusState layout = root.AddComponent<FinalBonusState>();
			// The bonus state uses its own Skip button at (300, 450), a credits scroller and a TL
			// child.
			layout.skipButton = Button(root, "Skip", 300, 450);
			layout.creditsScroller = Child(root, "Credits").AddComponent<CreditsScroller>();
			layout.TL = Child(root, "TL");
			Register("Game/States/FinalBonusState", root);
		}

		[Fact]
		public void FinalBonusSkipReturnsHome()
		{
			FinalBonusLayout();
			GoHome();
			Go("FinalBonusState");
			// After 3.8 seconds, Skip is touched. A second later the state is home, and entered
			// holds exactly those two states.
			Seconds(3.8f);

			Touch(((FinalBonusState)Active).skipButton);
			Seconds(1f);

			Assert.Equal("HomeState", State);
			Assert.Equal(new[] { "FinalBonusState", "HomeState" }, entered);
			Assert.Empty(PlayerLoop.Exceptions);
		}
	}
}
