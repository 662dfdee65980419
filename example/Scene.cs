using UnityEngine;

namespace Example
{
	/// <summary>
	/// The game's first scene as Unity would load it: the three tagged cameras and the "Game" object
	/// with MainGame (its store addresses are placeholders), both AudioManagers, AlignmentManager,
	/// SocialHelper and Colors. Fields are set while the object is inactive, so every Awake sees them,
	/// as with a loaded scene.
	/// </summary>
	public static class Scene
	{
		public const string Name = "Game";

		public static readonly string[] SoundTrackNames = { "MainSoundTrack", "SoftSoundTrack" };

		public static readonly string[] SoundFxNames = {
			"AlertButton1", "BestPath", "BestPathPoints", "Button1", "Button2", "ButtonPause", "Chain", "Coin",
			"Collect1", "Collect2", "Count1", "Count2", "Go", "LightningFast",
			"MonkeyDamage1", "MonkeyDamage2", "MonkeyDamage3", "MonkeyDamage4", "MonkeyFailed1", "MonkeyFailed2",
			"MonkeyIddle1", "MonkeyIddle2", "MonkeyIddle3", "MonkeyIddle4", "MonkeySuccess",
			"MonkeyTouch1", "MonkeyTouch2", "MonkeyTouch3", "Ready", "ScoreBestPathBadge", "ScoreHighScoreBadge",
			"ScoreStep1", "ScoreStep1Loop", "ScoreStep2", "ScoreStep2Loop", "ScoreStep3",
			"SpiderExplosion", "SpiderLoop", "Splatter", "SuperChain"
		};

		public static MainGame Build() { return Build(false); }

		public static MainGame Build(bool freeVersion)
		{
			Camera orthographic = MakeCameras();

			GameObject game = new GameObject(Name);
			game.SetActive(false);
			MainGame main = game.AddComponent<MainGame>();
			main.store = StoreType.GooglePlay;
			main.isFreeVersion = freeVersion;
			main.fullGooglePlayGameURL = "http://www.game.example/store/googleplay";
			main.fullAmazonStoreGameURL = "http://www.game.example/store/amazon";
			AddAudio(game, AudioManagerType.SoundTrack, "Sounds/SoundTrack/", SoundTrackNames);
			AddAudio(game, AudioManagerType.SoundFx, "Sounds/SoundFx/", SoundFxNames);
			game.AddComponent<AlignmentManager>().camera = orthographic;
			game.AddComponent<SocialHelper>();
			game.AddComponent<Colors>();
			game.SetActive(true);
			return main;
		}

		static void AddAudio(GameObject game, AudioManagerType type, string folder, string[] names)
		{
			AudioManager manager = game.AddComponent<AudioManager>();
			manager.type = type;
			manager.AudioFolder = folder;
			manager.AudioNames = names;
		}

		/// <summary>The three cameras the game finds by tag; gives the orthographic one.</summary>
		public static Camera MakeCameras()
		{
			MakeCamera(CameraType.PERSPECTIVE, false);
			MakeCamera(CameraType.TAIL_ZOOM, true);
			return MakeCamera(CameraType.ORTHOGRAPHIC, true);
		}

		static Camera MakeCamera(string tag, bool orthographic)
		{
			GameObject go = new GameObject(tag);
			go.tag = tag;
			go.transform.position = new Vector3(0, 0, -500);
			Camera camera = go.AddComponent<Camera>();
			camera.orthographic = orthographic;
			camera.orthographicSize = Screen.height * 0.5f;
			return camera;
		}
	}
}
