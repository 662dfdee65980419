/*
 * Builds the level's game state in code and drives it through touches. StartGame builds the
 * example scene and registers every layout, item, notification and screen as a Resources prefab
 * before the first frame. OpenLevel or OpenLevelWith then enters the game state and waits out its
 * start. Drags go through Press, MoveThrough and Release, which share the last touch point in a
 * static field, so only one drag runs at a time and each touch gets exactly one frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>
	/// The game state's layout as the engine scene gives it, built in code: the managers, the four
	/// monkeys (Tail, TailTip, FakeTail, face) at the corners, the HUD bars, the best-path bars, the
	/// level container, the notification and item prefabs. Open a level, then drag tails through the
	/// stand-in's touches, one frame a step.
	/// </summary>
	public abstract partial class LevelTest : GameTest
	{
		/// <summary>
		/// Monkey positions by colour id, one at each corner, ±280 across and ±420 up and down.
		/// Press starts drags here and MonkeyLayout places the monkeys here.
		/// </summary>
		public static readonly Vector3[] MonkeyAt = {
			new Vector3(-280, -420, 0), new Vector3(280, -420, 0), new Vector3(-280, 420, 0), new Vector3(280, 420, 0)
		};

		/// <summary>
		/// The next-level button, set each time GameStateLayout builds the layout.
		/// </summary>
		protected GameObject NextButton;

		/// <summary>
		/// Fetched on every use; GameTest clears the manager's static instance before each test.
		/// </summary>
		protected static LevelManager<InkMonkeyLevelScoreData> Progress { get { return LevelManager<InkMonkeyLevelScoreData>.Get(); } }

		/// <summary>The first scene, the layouts registered; the level files are installed.</summary>
		protected void StartGame()
		{
			Example.Scene.Build();
			RegisterLayouts();
			Frames(1);
		}

		/// <summary>Opens a level of the installed data, closes its help, steps until the monkeys are released.</summary>
		protected void OpenLevel(int world, int level)
		{
			// After the state change, two frames let the level open. If the help popup is up, it
			// gets 1.5 seconds before Escape closes it, and three more seconds pass before
			// returning.
			Progress.SetLevel(world, level);
			Global.RootFMS.ChangeState("GameState");
			Frames(2);
			if (Object.FindObjectOfType(typeof(HelpManager)) != null) {
				Seconds(1.5f);
				Input.PressKey(KeyCode.Escape);
			}
			Seconds(3f);
		}

		/// <summary>Level 0-0 made of these items instead of its file, without the help popup; opened, or restarted.</summary>
		protected void OpenLevelWith(int tailLength, int moves, params ItemData[] items)
		{
			LevelData data = new LevelData { LevelTailLength = tailLength, LevelMinimumMovements = moves };
			data.ItemsData.AddRange(items);
			// The level file goes under the save folder, which GameTest sets as
			// persistentDataPath. The first call opens level 0-0; later calls restart it, which
			// the tests rely on to load the rewritten file, and give it three seconds.
			new SerializeHelper<LevelData>().Serialize(SaveFolder + "/Levels/0/0.gdf", data);
			if (LevelsManager.Instance == null) OpenLevel(0, 0);
			else {
				LevelsManager.Instance.RestartLevel();
				Seconds(3f);
			}
		}

		protected static ItemData Item(string type, string subType, float x, float y)
		{
			// Zarachne and Moloch are Neutral and every other type is Good; z is always 15.
			ItemData item = new ItemData { Category = type == "Zarachne" || type == "Moloch" ? "Neutral" : "Good", Type = type, SubType = subType, Pos = new Vector3(x, y, 15) };
			// A chameleon's subtype is split on '-' into its cycle, so Red-Yellow gives Red and
			// Yellow, changing every second.
			if (type == "ChameleonNut") {
				item.ChameleonSubTypes = subType.Split('-');
				item.ChameleonChangeDelay = 1f;
			}
			return item;
		}

		protected static Monkey MonkeyOf(int colorId) { return MonkeysManager.Instance.GetMonkey(colorId).GetComponent<Monkey>(); }

		/// <summary>
		/// Every live object of type T, in the order FindObjectsOfType returns them.
		/// </summary>
		protected static List<T> Alive<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in Object.FindObjectsOfType(typeof(T))) list.Add((T)o);
			return list;
		}

		/// <summary>
		/// Sets one touch at a world point, as seen from the orthographic camera, and steps exactly
		/// one frame for it.
		/// </summary>
		protected static void Touch(Vector3 world, TouchPhase phase)
		{
			Input.SetTouch(Global.OrthographicCamera.WorldToScreenPoint(world), phase);
			Frames(1);
		}

		/// <summary>
		/// The last touched world point, shared by Press, MoveThrough and Release. It is static, so
		/// only one drag can be in progress.
		/// </summary>
		static Vector3 _at;

		/// <summary>
		/// Presses a monkey, drags its tail through the points in steps of 20 units, one frame each,
		/// and lets go; the tail then returns over what it crossed.
		/// </summary>
		protected static void Drag(int colorId, params Vector3[] points)
		{
			Press(colorId);
			MoveThrough(points);
			Release();
			// Two seconds let the tail return.
			Seconds(2f);
		}

		protected static void Press(int colorId)
		{
			// Begins on the monkey's centre, then moves 5 units on each axis so the next frame
			// sees a drag. Both points lie inside the monkey's 120 by 120 collider.
			_at = MonkeyAt[colorId];
			Touch(_at, TouchPhase.Began);
			_at += new Vector3(5, 5, 0);
			Touch(_at, TouchPhase.Moved);
		}

		protected static void MoveThrough(params Vector3[] points)
		{
			foreach (Vector3 point in points) {
				// Steps are at most 20 units each. A distance of 243 gives ceil(12.15) = 13
				// touches of about 18.7 units, and the last lands exactly on the point. A point
				// equal to the current one makes no touch.
				int steps = Mathf.CeilToInt(Vector3.Distance(_at, point) / 20f);
				Vector3 from = _at;
				for (int i = 1; i <= steps; i++) Touch(Vector3.Lerp(from, point, (float)i / steps), TouchPhase.Moved);
				_at = point;
			}
		}

		protected static void Release()
		{
			// Ends at the last point reached, with one frame.
			Touch(_at, TouchPhase.Ended);
		}

		void RegisterLayouts()
		{
			// The intro stays still, so the tests leave it at once.
			GameObject intro = Blank("AndroidIntroState", null);
			intro.AddComponent<FMSMachine.FMSState>();
			Prefab("Game/States/AndroidIntroState", intro);
			Prefab("Game/States/GameState", GameStateLayout());
			Prefab("Prefabs/Items/Nut", Fruit<Nut>("Nut"));
			Prefab("Prefabs/Items/ChameleonNut", Fruit<ChameleonNut>("ChameleonNut"));
			Prefab("Prefabs/Items/RedZarachne", Spider());
			Prefab("Prefabs/Items/Moloch", Creature<Moloch>("Moloch"));
			GameObject splatter = Blank("Splatter", null);
			splatter.tag = "Splatter";
			splatter.AddComponent<exSprite>();
			Prefab("Prefabs/Items/Splatter", splatter);
			// RegisterScreens adds the pause, score, help, popup, confirmation and final-state
			// layouts.
			RegisterScreens();
		}

		/// <summary>Registered, a layout becomes a prefab; it is then made active, as a saved prefab is.</summary>
		static GameObject Prefab(string path, GameObject go)
		{
			Resources.Register(path, go);
			go.SetActive(true);
			return go;
		}

		static GameObject Blank(string name, Transform parent)
		{
			GameObject go = new GameObject(name);
			// A root is left inactive, so components added to it do not start until Prefab or the
			// caller activates it. A child goes under its parent at local zero and follows the
			// parent's active state.
			if (parent == null) go.SetActive(false);
			else {
				go.transform.parent = parent;
				go.transform.localPosition = Vector3.zero;
			}
			return go;
		}

		static T Child<T>(string name, Transform parent) where T : Component
		{
			return Blank(name, parent).AddComponent<T>();
		}

		static exSpriteAnimClip Clip(string name, int frames)
		{
			// A named clip of the given number of default frames.
			exSpriteAnimClip clip = new exSpriteAnimClip { name = name };
			for (int i = 0; i < frames; i++) clip.frameInfos.Add(new exSpriteAnimClip.FrameInfo());
			return clip;
		}

		GameObject GameStateLayout()
		{
			GameObject root = Blank("GameState", null);
			root.AddComponent<GameState>();
			Transform t = root.transform;

			GameObject managers = Blank("Managers", t);
			managers.AddComponent<GamePlayController>();
			managers.AddComponent<ScoreManager>();
			managers.AddComponent<LevelsManager>();
			ItemsManager items = managers.AddComponent<ItemsManager>();
			items.nutsAtlas = new exAtlas();
			items.chameleonAtlas = new exAtlas();

			LevelContainer container = Child<LevelContainer>("LevelContainer", t);
			container.GrabParticles = Child<ParticleEmitter>("GrabParticles", t);

			MonkeysManager monkeys = managers.AddComponent<MonkeysManager>();
			// The tail segment prefab is made before the monkeys because each Tail is given it. It
			// carries the tail-collider tag that the restart check looks for.
			GameObject segment = Blank("TailSegment", null);
			segment.tag = TailColliders.TAG;
			segment.AddComponent<BoxCollider>();
			Prefab("Prefabs/Items/TailSegment", segment);
			// Fills the manager's four monkey slots by colour id.
			for (int i = 0; i < 4; i++) monkeys.Monkeys[i] = MonkeyLayout(i, t, segment);

			NotificationsManager notifications = managers.AddComponent<NotificationsManager>();
			notifications.Container = Blank("Notifications", t).transform;
			// The prefabs are in the order written, each a root registered under its own name.
			// Index 0 is Count, which gets the thunder child below. Chain, SuperChain and
			// MegaChain use sprites; the others use sprite fonts.
			notifications.NotificationPrefabs = new GameObject[] {
				Notification<Count>(ComboType.Count, false), Notification<Chain>(ComboType.Chain, true),
				Notification<SuperChain>(ComboType.SuperChain, true), Notification<MegaChain>(ComboType.MegaChain, true),
				Notification<BestPath>(ComboType.BestPath, false), Notification<Warning>(ComboType.Warning, false),
				Notification<WarningSmall>(ComboType.WarningSmall, false), Notification<GameOver>(ComboType.GameOver, false)
			};
			GameObject thunder = Blank("Thunder", notifications.NotificationPrefabs[0].transform);
			thunder.AddComponent<MeshRenderer>();
			notifications.NotificationPrefabs[0].GetComponent<Count>().thunder = thunder;

			managers.AddComponent<ScreensManager>().Container = Blank("Screens", t).transform;

			TopBar top = Child<TopBar>("TopBar", t);
			top.LevelNameField = Child<exSpriteFont>("LevelName", top.transform);
			top.ScoreField = Child<exSpriteFont>("Score", top.transform);
			top.pauseButton = Child<PauseButton>("Pause", top.transform);
			top.pauseButton.gameObject.AddComponent<exSprite>().atlas = Atlas("pauseButton", "resumeButton");
			top.restartButton = Child<RestartButton>("Restart", top.transform);
			top.helpButton = Child<HelpButton>("Help", top.transform);
			top.tailZoomButton = Child<TailZoomButton>("TailZoom", top.transform);
			// The four HUD buttons sit at x -150, -50, 50 and 150, y 470, each with a 60 by 60
			// collider.
			BaseButton[] hudButtons = { top.pauseButton, top.restartButton, top.helpButton, top.tailZoomButton };
			for (int i = 0; i < hudButtons.Length; i++) {
				hudButtons[i].transform.localPosition = new Vector3(-150 + 100 * i, 470, 0);
				hudButtons[i].gameObject.AddComponent<BoxCollider>().size = new Vector3(60, 60, 10);
			}
			BottomBar bottom = Child<BottomBar>("BottomBar", t);
			bottom.levelTitle = Child<exSpriteFont>("Title", bottom.transform);

			HudManager hud = managers.AddComponent<HudManager>();
			hud.TopBar = top.gameObject;
			hud.BottomBar = bottom.gameObject;
			hud.PauseBtn = top.pauseButton.gameObject;
			hud.RestartBtn = top.restartButton.gameObject;
			hud.HelpBtn = top.helpButton.gameObject;
			hud.TailZoom = Blank("TailZoom", t);

			BestPathMovements bestPath = Child<BestPathMovements>("BestPath", t);
			// The circular bar carries a 61-frame Bar clip and is handed to BestPathMovements as
			// CircularBarPrefab.
			GameObject bar = Blank("CircularBar", null);
			bar.AddComponent<MeshRenderer>();
			bar.AddComponent<exSprite>();
			bar.AddComponent<exSpriteAnimation>().defaultAnimation = Clip("Bar", 61);
			bar.AddComponent<CircularBar>();
			Prefab("Prefabs/Items/CircularBar", bar);
			bestPath.CircularBarPrefab = bar;
			bestPath.BarsContainer = Blank("Bars", bestPath.transform).transform;
			bestPath.movesField = Child<exSpriteFont>("Moves", bestPath.transform);

			// Kept on the test so tests can reach the next-level button, placed at (0, -480) with
			// an 80 by 40 collider.
			NextButton = Blank("NextLevel", t);
			NextButton.transform.position = new Vector3(0, -480, 0);
			NextButton.AddComponent<BoxCollider>().size = new Vector3(80, 40, 10);
			NextButton.AddComponent<NextLevelButton>();
			return root;
		}

		static GameObject MonkeyLayout(int colorId, Transform parent, GameObject segment)
		{
			// Placed by world position, so the monkey sits at MonkeyAt[colorId] whatever its
			// parent's position.
			GameObject go = Blank("Monkey" + colorId, parent);
			go.transform.position = MonkeyAt[colorId];
			go.AddComponent<BoxCollider>().size = new Vector3(120, 120, 10);
			Monkey monkey = go.AddComponent<Monkey>();
			monkey.ColorId = colorId;
			monkey.MonkeyFaceAnimations = Child<exSpriteAnimation>("Face", go.transform);
			// Five face clips of four frames each.
			foreach (string name in new[] { "Loop", "Failed", "Success", "Touch1", "Touch2" })
				monkey.MonkeyFaceAnimations.animations.Add(Clip(name, 4));
			Blank("FakeTail", go.transform);

			// The tail is a line renderer with a Tail that holds the shared segment prefab, plus a
			// TailTip child with a sprite.
			GameObject tail = Blank("Tail", go.transform);
			tail.AddComponent<LineRenderer>();
			tail.AddComponent<Tail>().TailColliderSegment = segment;
			GameObject tip = Blank("TailTip", tail.transform);
			tip.AddComponent<MeshRenderer>();
			tip.AddComponent<exSprite>();
			tip.AddComponent<TailTip>();
			return go;
		}

		static GameObject Notification<T>(ComboType type, bool sprite) where T : AbstractNotification
		{
			// Named after T, tagged Notification and registered under Prefabs/Notifications/ plus
			// that name. The flag chooses between an exSprite and an exSpriteFont.
			GameObject go = Blank(typeof(T).Name, null);
			go.tag = "Notification";
			if (sprite) go.AddComponent<exSprite>();
			else go.AddComponent<exSpriteFont>();
			go.AddComponent<T>().Type = type;
			Prefab("Prefabs/Notifications/" + typeof(T).Name, go);
			return go;
		}

		static GameObject Fruit<T>(string name) where T : AbstractGoodItem
		{
			GameObject go = Blank(name, null);
			// A good-item tag, a sprite, a sphere collider at its default size, and the component
			// T.
			go.tag = ItemTypes.GOODITEMTAG;
			go.AddComponent<exSprite>();
			go.AddComponent<SphereCollider>();
			go.AddComponent<T>();
			return go;
		}

		static GameObject Creature<T>(string name) where T : AbstractNeutralItem
		{
			GameObject go = Blank(name, null);
			go.tag = ItemTypes.NEUTRALITEMTAG;
			go.AddComponent<exSprite>();
			// Neutral creatures get a sphere collider of radius 40.
			go.AddComponent<SphereCollider>().radius = 40;
			go.AddComponent<T>();
			return go;
		}

		static GameObject Spider()
		{
			GameObject go = Creature<Zarachne>("RedZarachne");
			Zarachne spider = go.GetComponent<Zarachne>();
			// The paint sprite, eye, web, sensor and Body animation are children of the spider,
			// and the paint child also gets an exSpriteAnimation.
			spider.paint = Child<exSprite>("Paint", go.transform);
			go.transform.Find("Paint").gameObject.AddComponent<exSpriteAnimation>();
			spider.eye = Blank("Eye", go.transform);
			spider.web = Blank("Web", go.transform);
			spider.web.AddComponent<MeshRenderer>();
			spider.sensor = Blank("Sensor", go.transform);
			Child<Animation>("Body", go.transform);
			// The explosion and smoke are registered as prefabs of their own and also set on the
			// spider directly.
			GameObject explosion = Blank("Explosion", null);
			explosion.AddComponent<exSprite>();
			explosion.AddComponent<exSpriteAnimation>();
			Prefab("Prefabs/Items/ZarachneExplosion", explosion);
			spider.explosionPrefab = explosion;
			GameObject smoke = Blank("Smoke", null);
			smoke.AddComponent<exSprite>();
			smoke.AddComponent<Rigidbody>();
			smoke.AddComponent<ZarachnePaintSmoke>();
			Prefab("Prefabs/Items/ZarachnePaintSmoke", smoke);
			spider.smokePrefab = smoke;
			return go;
		}
	}
}
