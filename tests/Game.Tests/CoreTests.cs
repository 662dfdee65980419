/*
 * Each test builds just the objects it needs, mostly objects registered in Resources under the
 * path the game would load. It then advances the stubbed player loop with Frames and Seconds and
 * asserts on the outcome. Prefab, Button and Box create their objects inactive, add and configure
 * components, and only then activate them, so start-up code sees a complete object. Destroyed
 * objects are checked with == null, since a destroyed Unity object compares equal to null only
 * through that operator, while Assert.Null would still see a live reference.
 */
using System.Xml;
using FMSMachine;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The pieces every screen rests on: the state machine, buttons, game time, the confirmation box,
	/// colours, item types and item data, and the audio managers.
	/// </summary>
	public class CoreTests : GameTest
	{
		/// <summary>
		/// The object is named after the last path segment, so "Game/States/First" becomes "First",
		/// and it is registered while still inactive.
		/// </summary>
		static GameObject Prefab(string path, System.Type component)
		{
			GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
			go.SetActive(false);
			go.AddComponent(component);
			Resources.Register(path, go);
			go.SetActive(true);
			return go;
		}

		FMS MachineWithStates()
		{
			// Three loadable states are made; the machine starts in First and is also made the
			// global root.
			Prefab("Game/States/First", typeof(FMSState));
			Prefab("Game/States/Second", typeof(FMSState));
			Prefab("Game/States/Third", typeof(FMSState));
			FMS fms = new GameObject("Game").AddComponent<FMS>();
			Global.RootFMS = fms;
			fms.Init("First");
			return fms;
		}

		[Fact]
		public void ChangingStateThroughTheLoaderDisposesTheOldOneAndDropsRequestsMadeMeanwhile()
		{
			Example.Scene.MakeCameras();
			FMS fms = MachineWithStates();
			FMSState first = fms.GetActiveState();
			// The flag is set around the transition and reset in finally because it is static and
			// would otherwise leak into later tests.
			Global.LOW_PERFORMANCE = true;
			try {
				fms.ChangeState("Second", "Loader", false);
				Frames(2);
				// This is requested two frames into the loader transition; at the end Second is
				// active, so this request was dropped.
				fms.ChangeState("Third");
				Seconds(3f);
			} finally {
				Global.LOW_PERFORMANCE = false;
			}

			// The first state has been destroyed, and no Loader object remains once the transition
			// is over.
			Assert.True(first == null);
			Assert.Equal("Second", fms.GetActiveState().StateName);
			Assert.Null(Object.FindObjectOfType(typeof(Loader)));

			// With no loader named, the change is complete by the next assertion, without any
			// frame passing.
			fms.ChangeState("Third");
			Assert.Equal("Third", fms.GetActiveState().StateName);
			Assert.Empty(PlayerLoop.Exceptions);
		}

		[Fact]
		public void ReloadBringsTheSameStateBackMarkedReloaded()
		{
			FMS fms = MachineWithStates();
			FMSState first = fms.GetActiveState();
			Assert.False(first.IsReloaded);

			// One frame is enough for the reload: the old instance is destroyed and a fresh one of
			// the same state reports IsReloaded.
			fms.Reload();
			Frames(1);

			Assert.True(first == null);
			Assert.Equal("First", fms.GetActiveState().StateName);
			Assert.True(fms.GetActiveState().IsReloaded);
		}

		[Fact]
		public void AModalIsDisposedWhenItsExitAnimationEnds()
		{
			Prefab("Game/States/HomeState", typeof(FMSState));
			GameObject layout = Prefab("Game/Modal/AndroidIntroState", typeof(AndroidIntroState));
			// The intro modal's logo needs a sprite, so one is added to the layout object itself.
			layout.GetComponent<AndroidIntroState>().logo = layout.AddComponent<exSprite>();
			FMS fms = new GameObject("Game").AddComponent<FMS>();
			fms.Init("HomeState");

			FMSState modal = fms.ActiveModal("AndroidIntroState");
			fms.DeactivedModal();
			// Seven seconds are left for the exit animation before the modal is expected to be
			// destroyed.
			Seconds(7f);
			Assert.True(modal == null);
			Assert.Empty(PlayerLoop.Exceptions);
		}

		/// <summary>
		/// The box collider is 100 by 100 and centred on the position, and the id is set before
		/// activation.
		/// </summary>
		static BaseButton Button(string id, Vector3 position)
		{
			GameObject go = new GameObject(id);
			go.SetActive(false);
			go.transform.position = position;
			go.AddComponent<BoxCollider>().size = new Vector3(100, 100, 10);
			go.AddComponent<exSprite>();
			BaseButton button = go.AddComponent<BaseButton>();
			button.id = id;
			go.SetActive(true);
			return button;
		}

		[Fact]
		public void AButtonTouchedRaisesItsEventAfterItsAnimationUnlessDisabledOrPaused()
		{
			Example.Scene.Build();
			Frames(1);
			BaseButton button = Button("Play", new Vector3(200, 100, 0));
			int touched = 0;
			button.OnTouch += sender => { Assert.Same(button, sender); touched++; };

			// The touch lands inside the box, but the event waits for the button's animation:
			// nothing is raised after one frame, and one event after 0.4 s.
			TouchAt(new Vector3(200, 100, 0));
			Frames(1);
			Assert.Equal(0, touched);
			Seconds(0.4f);
			Assert.Equal(1, touched);

			// x 0 is outside the box, which spans x 150 to 250, so this touch misses.
			TouchAt(new Vector3(0, 100, 0));
			Seconds(0.4f);
			button.Disable();
			TouchAt(button.transform.position);
			Seconds(0.4f);
			button.Enable();
			// A disabled button and a paused TouchManager each ignore a touch on the centre, so
			// the count stays at 1.
			TouchManager.Pause();
			TouchAt(button.transform.position);
			Seconds(0.4f);
			Assert.Equal(1, touched);

			TouchManager.Resume();
			// InternalTouch raises the event without any touch input, still after the same delay.
			button.InternalTouch();
			Seconds(0.4f);
			Assert.Equal(2, touched);
		}

		[Fact]
		public void TimeManagerPausesPlaysAndToggles()
		{
			// Pause sets both Unity's Time.timeScale and the manager's own Scale to 0.
			TimeManager.Pause();
			Assert.True(TimeManager.IsPaused);
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal(0f, TimeManager.Scale);

			TimeManager.TogglePause();
			Assert.False(TimeManager.IsPaused);
			Assert.Equal(1f, TimeManager.Scale);

			// This pause is delayed: WillPause is true until the 0.5 s have passed, and IsPaused
			// is true after that.
			TimeManager.Pause(0.5f);
			Assert.True(TimeManager.WillPause);
			Assert.False(TimeManager.IsPaused);
			Seconds(0.6f);
			Assert.False(TimeManager.WillPause);
			Assert.True(TimeManager.IsPaused);

			// From paused, toggling with 0.5 as the second argument resumes at time scale 0.5, and
			// Play afterwards keeps that scale instead of going back to 1.
			TimeManager.TogglePause(0f, 0.5f);
			Assert.Equal(0.5f, Time.timeScale);
			TimeManager.Play();
			Assert.Equal(0.5f, TimeManager.Scale);
		}

		/// <summary>
		/// The two buttons sit 200 apart and become children of the box object, which stays
		/// inactive until its fields are set.
		/// </summary>
		ConfirmationBox Box()
		{
			GameObject go = new GameObject("ConfirmationBox");
			go.SetActive(false);
			ConfirmationBox box = go.AddComponent<ConfirmationBox>();
			box.confirmButton = Button("confirm", new Vector3(-100, 0, 0));
			box.cancelButton = Button("cancel", new Vector3(100, 0, 0));
			box.confirmButton.transform.parent = go.transform;
			box.cancelButton.transform.parent = go.transform;
			box.messageField = new GameObject("message").AddComponent<exSpriteFont>();
			go.SetActive(true);
			return box;
		}

		[Fact]
		public void ConfirmationBoxCallsOneCallbackOnceAndGoesAfterHiding()
		{
			Example.Scene.Build();
			Frames(1);
			// Game time is paused first, so the box has to open, answer and close while timeScale
			// is 0.
			TimeManager.Pause();
			ConfirmationBox box = Box();
			int confirmed = 0, cancelled = 0;
			box.ShowConfirmation("Sure?", () => confirmed++, () => cancelled++, false);
			Assert.Equal("Sure?", box.messageField.text);
			box.confirmButton.InternalTouch();
			Seconds(0.7f);

			// After the first confirm, further touches on either button change neither count.
			box.confirmButton.InternalTouch();
			box.cancelButton.InternalTouch();
			Seconds(0.4f);
			Assert.Equal(1, confirmed);
			Assert.Equal(0, cancelled);
			Seconds(0.5f);
			// About 1.6 s after the confirm, the hidden box has been destroyed.
			Assert.True(box == null);

			ConfirmationBox second = Box();
			second.ShowConfirmation("Again?", () => confirmed++, () => cancelled++, false);
			// Cancel is pressed 0.6 s after the box is shown, and it calls only the cancel
			// callback.
			Seconds(0.6f);
			second.cancelButton.InternalTouch();
			Seconds(1f);
			Assert.Equal(1, cancelled);
			Assert.Equal(1, confirmed);
		}

		[Fact]
		public void ColorsMixPairsOfBaseColoursAndAnythingWithGrayOrAMixIsSpecial()
		{
			Colors colors = new GameObject("Colors").AddComponent<Colors>();
			Assert.Same(colors, Colors.Instance);

			// ColorIdFrom gives 4 for 0 with 2 and 6 for 2 with 1, and 7 whenever 3 or the mix 6
			// takes part; MixFrom gives SPECIAL for 3 or for the mix 5.
			Assert.Equal(colors.PURPLE, colors.MixFrom(2, 0));
			Assert.Equal(colors.ORANGE, colors.MixFrom(0, 1));
			Assert.Equal(colors.GREEN, colors.MixFrom(1, 2));
			Assert.Equal(colors.SPECIAL, colors.MixFrom(3, 1));
			Assert.Equal(colors.SPECIAL, colors.MixFrom(5, 0));
			Assert.Equal(4, colors.ColorIdFrom(0, 2));
			Assert.Equal(6, colors.ColorIdFrom(2, 1));
			Assert.Equal(7, colors.ColorIdFrom(0, 3));
			Assert.Equal(7, colors.ColorIdFrom(6, 0));
			Assert.True(colors.IsMixedColor(5));
			Assert.False(colors.IsMixedColor(3));
		}

		[Fact]
		public void ItemTypesIndexSubtypesWithinTheirCategory()
		{
			// -1 marks a subtype that is not found in the category.
			Assert.Equal(2, ItemTypes.GetTypeIndex("Good", ItemTypes.BLUE));
			Assert.Equal(1, ItemTypes.GetTypeIndex("neutral", ItemTypes.MOLOCH));
			Assert.Equal(-1, ItemTypes.GetTypeIndex("Good", "Pink"));
		}

		static ItemData Parse(string attributes)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<Item " + attributes + " />");
			// The attributes are wrapped in a single <Item/> element, whose node is handed to
			// ItemData with 3 as the first argument.
			return new ItemData(3, doc.DocumentElement);
		}

		[Fact]
		public void ItemDataReadsItsNodeAndAClonesStartsFresh()
		{
			// Scl 0.8 wins over SclX and SclY for x and y while z stays 1, and the Yellow subtype
			// gives ColorId 1.
			ItemData item = Parse("Category=\"Good\" Type=\"Nut\" SubType=\"Yellow\" Scl=\"0.8\" SclX=\"2\" SclY=\"3\" PosX=\"-120\" PosY=\"40.5\"");
			Assert.Equal(1, item.ColorId);
			Assert.Equal(new Vector3(0.8f, 0.8f, 1f), item.Scl);
			Assert.Equal(new Vector3(-120f, 40.5f, 15f), item.Pos);
			// Without Scl, SclX and SclY are used.
			Assert.Equal(new Vector3(2f, 3f, 1f), Parse("Category=\"Good\" Type=\"Nut\" SubType=\"Red\" SclX=\"2\" SclY=\"3\"").Scl);
			// Delay 0.5 fills all three oscillation delays except any that is given on its own,
			// here OscDelayY 2.
			ItemData late = Parse("Category=\"Good\" Type=\"Nut\" SubType=\"Red\" Delay=\"0.5\" OscDelayY=\"2\"");
			Assert.Equal(new[] { 0.5f, 2f, 0.5f }, new[] { late.OscDelayX, late.OscDelayY, late.OscDelayRot });

			// The subtype "Red-Blue" is split on '-', and its first part becomes SubType and sets
			// ColorId 0.
			ItemData chameleon = Parse("Category=\"Good\" Type=\"ChameleonNut\" SubType=\"Red-Blue\" ChameleonChangeDelay=\"1.5\"");
			Assert.True(chameleon.IsChameleon);
			Assert.Equal(new[] { "Red", "Blue" }, chameleon.ChameleonSubTypes);
			Assert.Equal("Red", chameleon.SubType);
			Assert.Equal(0, chameleon.ColorId);
			Assert.Equal(1.5f, chameleon.ChameleonChangeDelay);

			item.IsCollected = item.IsDead = item.IsGrabbed = item.IsReady = true;
			item.ColorId = 5;
			// The clone drops the four state flags but keeps the colour id and the position.
			ItemData clone = item.Clone();
			Assert.False(clone.IsCollected || clone.IsDead || clone.IsGrabbed || clone.IsReady);
			Assert.Equal(5, clone.ColorId);
			Assert.Equal(item.Pos, clone.Pos);
		}

		[Fact]
		public void AudioManagerPlaysFadesToAStopAndLimitsLiveOneShots()
		{
			Resources.Register("Sounds/SoundFx/Coin", new AudioClip { length = 5f });
			Resources.Register("Sounds/SoundTrack/MainSoundTrack", new AudioClip { length = 60f });
			Example.Scene.Build();
			Frames(1);
			AudioManager music = Global.SoundTrackAudioManager;
			AudioManager fx = Global.SoundFxAudioManager;

			music.PlayAudio("MainSoundTrack", true, 0.5f);
			Assert.True(music.IsPlaying("MainSoundTrack"));
			Assert.True(music.GetAudioItemByName("MainSoundTrack").source.isPlaying);
			music.FadeVolume("MainSoundTrack", 0f, 0.3f, true);
			Assert.True(music.IsFading("MainSoundTrack"));
			// Forty frames are given to the 0.3 s fade, which ends in a stop because its last
			// argument is true.
			Frames(40);
			Assert.True(music.IsStopped("MainSoundTrack"));
			Assert.False(music.GetAudioItemByName("MainSoundTrack").source.isPlaying);

			// Nine one-shots are started but only 6 tagged objects exist at once; all of them are
			// gone 5.1 s later, after the 5 s clip.
			for (int i = 0; i < 9; i++) fx.PlayOneShotAudio("Coin");
			Assert.Equal(6, GameObject.FindGameObjectsWithTag(AudioManager.CUSTOM_ONE_SHOT_AUDIO_TAG).Length);
			Seconds(5.1f);
			Assert.Empty(GameObject.FindGameObjectsWithTag(AudioManager.CUSTOM_ONE_SHOT_AUDIO_TAG));

			// With sound effects muted, a one-shot creates no tagged object and the Coin item
			// reports itself muted.
			BasePlayerPreference<JaltaNiaPreference>.Get().SoundFxMute = true;
			fx.PlayOneShotAudio("Coin");
			Assert.Empty(GameObject.FindGameObjectsWithTag(AudioManager.CUSTOM_ONE_SHOT_AUDIO_TAG));
			Assert.True(fx.GetAudioItemByName("Coin").isMuted);
		}
	}
}
