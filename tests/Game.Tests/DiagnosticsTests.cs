/*
 * Checks the diagnostic components, the sprite effects and the scene-setup components. Each test
 * adds them to plain GameObjects, steps the player loop for a number of frames or seconds, and
 * asserts on what they leave behind: drawn GUI text, log messages, sprite colours, material and
 * animation state, and which objects still exist. The Sprite helper returns an inactive object, so
 * further components can be attached and set before anything on it starts.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class DiagnosticsTests : GameTest
	{
		/// <summary>
		/// Returns an inactive object with an exSprite. The caller adds and wires its other
		/// components, then activates it, as the second test does for three such objects at once.
		/// </summary>
		static GameObject Sprite(string name)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			go.AddComponent<exSprite>();
			return go;
		}

		[Fact]
		public void DebugToolsShowTheMessageCountObjectsLogTheDeviceAndKeepTime()
		{
			// DEBUG is on only while the tools are added and the first frame runs, and is turned
			// off again before the checks. It is static, so leaving it on would carry into later
			// tests.
			DebugManager.DEBUG = true;
			GameObject tools = new GameObject("Tools");
			tools.AddComponent<DebugManager>();
			tools.AddComponent<DetectLeaks>();
			tools.AddComponent<DeviceManager>();
			tools.AddComponent<PerformanceTest>();
			DeltaClock clock = tools.AddComponent<DeltaClock>();
			// Two more objects make three GameObjects in all with Tools, which is the count the
			// drawn line must report.
			new GameObject("A"); new GameObject("B");
			// Cleared so the checks below see only what the first frame draws.
			GUI.Drawn.Clear();
			Frames(1);
			// The message is set after the frame and checked with no frame between, so the GUIText
			// is expected to take it as soon as it is assigned.
			DebugManager.Message = "fps 30";
			DebugManager.DEBUG = false;

			Assert.Equal("fps 30", tools.GetComponent<GUIText>().text);
			Assert.Contains("UnityEngine.GameObject: 3", GUI.Drawn);
			// The first drawn line must also end in that count of 3.
			Assert.EndsWith(": 3", GUI.Drawn[0]);
			Assert.Contains("graphicsShaderLevel " + SystemInfo.graphicsShaderLevel, Debug.Messages);
			// Exactly one logged line may start with this prefix.
			Assert.Single(Debug.Messages.FindAll(delegate(string m) { return m.StartsWith("List<ushort>: "); }));
			// One frame has already run at scale 1. Three more at 0.5 add 1.5 frames of scaled
			// time, so the clock should read 2.5 default frames, checked to four decimals.
			Time.timeScale = 0.5f;
			Frames(3);
			// The clock added here must be the one its static instance points at.
			Assert.Same(clock, DeltaClock.instance);
			Assert.Equal(PlayerLoop.DefaultFrame * 2.5f, clock.ClockTime, 4);
		}

		[Fact]
		public void SpriteEffectsBlinkScrollReverseAndFadeAway()
		{
			// Cameras come first, because the loader's sprite is later expected to render through
			// Global.OrthographicCamera.
			Example.Scene.MakeCameras();
			GameObject blink = Sprite("Blink");
			blink.AddComponent<FadeTest>();
			GameObject water = new GameObject("Water");
			Material material = new Material();
			water.AddComponent<TextureMotion>().Material = material;
			water.GetComponent<TextureMotion>().Render = true;
			GameObject loader = Sprite("Loader");
			// The loader's animation gets a named default clip, so there is a current animation
			// whose speed can be read back.
			exSpriteAnimClip clip = new exSpriteAnimClip();
			clip.name = "spin";
			loader.AddComponent<exSpriteAnimation>().defaultAnimation = clip;
			PreLoader preLoader = loader.AddComponent<PreLoader>();
			loader.AddComponent<ExSpriteAnimationController>();
			GameObject smoke = Sprite("Smoke");
			smoke.GetComponent<exSprite>().atlas = new exAtlas();
			ZarachnePaintSmoke puff = smoke.AddComponent<ZarachnePaintSmoke>();
			// All three objects start together, after their components are set.
			blink.SetActive(true); loader.SetActive(true); smoke.SetActive(true);
			// Colours the smoke after it is active. Later checks expect its red to stay at 1 while
			// its alpha falls.
			puff.Setup(Color.red);

			// A quarter second in, the blinking sprite's alpha is 0.5 to one decimal, and the
			// water's texture offset has moved along y by half of Time.time.
			Seconds(0.25f);
			Assert.Equal(0.5f, blink.GetComponent<exSprite>().color.a, 1);
			Assert.Equal(new Vector2(0, 0.5f * Time.time), material.GetTextureOffset("_MainTex"));
			Assert.Same(Global.OrthographicCamera, loader.GetComponent<exSprite>().renderCamera);
			preLoader.Play();
			// Ending the animation is expected to reverse it, so the current clip's speed becomes
			// -1.
			loader.SendMessage("OnAnimationComplete");
			Assert.Equal(-1f, preLoader.SpriteAnimation.GetCurrentAnimation().speed);
			// Half a second later the blink is back at alpha 0.5, and the smoke has faded below
			// 0.9 while keeping full red.
			Seconds(0.5f);
			Assert.Equal(0.5f, blink.GetComponent<exSprite>().color.a, 1);
			Assert.True(smoke.GetComponent<exSprite>().color.a < 0.9f && smoke.GetComponent<exSprite>().color.r == 1f);
			// By 125 frames the smoke has removed itself, and ten seconds later the blinking
			// sprite has too.
			Frames(125);
			Assert.Null(GameObject.Find("Smoke"));
			Seconds(10f);
			Assert.Null(GameObject.Find("Blink"));
		}

		[Fact]
		public void SceneSetupBlocksLowPerformanceSetsQueuesSwapsTexturesAndStartsTheHomeAnimation()
		{
			// queuesSet is a private static flag, cleared through reflection because statics
			// outlive a test, so the setter starts unset whatever an earlier test left.
			typeof(RenderQueueSetter).GetField("queuesSet", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
			// LOW_PERFORMANCE is on only while the blocker is added and is off again before the
			// frame, yet Glow must be gone after that frame.
			Global.LOW_PERFORMANCE = true;
			new GameObject("Glow").AddComponent<LowPerformanceBlocker>();
			Global.LOW_PERFORMANCE = false;
			Frames(1);
			Assert.Null(GameObject.Find("Glow"));

			Material shared = new Material();
			GameObject setup = new GameObject("Queues");
			setup.SetActive(false);
			RenderQueueSetter.QueueGroup group = new RenderQueueSetter.QueueGroup();
			group.queue = 3100;
			// A null entry sits beside the real material. The closing check of
			// PlayerLoop.Exceptions expects the group to apply without an error from it.
			group.materials = new Material[] { shared, null };
			setup.AddComponent<RenderQueueSetter>().queueGroups = new[] { group };
			// Activated only once its queue groups are in place.
			setup.SetActive(true);
			Frames(1);
			Assert.Equal(3100, shared.renderQueue);
			// After one frame the queue is set on the shared material and the setter has removed
			// itself.
			Assert.Null(setup.GetComponent<RenderQueueSetter>());

			Texture2D art = new Texture2D();
			// The path is the folder plus the object's name, the two values this test gives the
			// component.
			Resources.Register("Backgrounds/Hill", art);
			GameObject hill = new GameObject("Hill");
			hill.AddComponent<MeshRenderer>();
			AutoDestroyBecameVisible visible = hill.AddComponent<AutoDestroyBecameVisible>();
			visible.folder = "Backgrounds/";
			// When visible, the renderer's material takes the texture. When invisible, the texture
			// is dropped; with autoDestroy on, the whole object is gone by the next frame.
			hill.SendMessage("OnBecameVisible");
			Assert.Same(art, hill.renderer.material.mainTexture);
			hill.SendMessage("OnBecameInvisible");
			Assert.Null(hill.renderer.material.mainTexture);
			visible.autoDestroy = true;
			hill.SendMessage("OnBecameInvisible");
			Frames(1);
			Assert.Null(GameObject.Find("Hill"));

			GameObject home = new GameObject("Home");
			// Kept inactive until every transform the controller uses is assigned.
			home.SetActive(false);
			Animation anim = home.AddComponent<Animation>();
			HomeAnimationController controller = home.AddComponent<HomeAnimationController>();
			controller.logo = new[] { new GameObject("Logo").transform };
			controller.yellowMonkey = new GameObject("Yellow").transform;
			controller.redMonkey = new GameObject("Red").transform;
			controller.grayMonkey = new GameObject("Gray").transform;
			controller.blueMonkey = new GameObject("Blue").transform;
			home.SetActive(true);
			// Two frames later the four intro clips play together, the logo clip mixes only the
			// logo transform, and the fruit clip ping-pongs.
			Frames(2);
			Assert.True(anim.IsPlaying("INTRO-LOGO") && anim.IsPlaying("INTRO-CINZA") && anim.IsPlaying("INTRO-FRUTAS") && anim.IsPlaying("INTRO-VERMELHO"));
			Assert.Equal(new[] { controller.logo[0] }, anim["INTRO-LOGO"].mixingTransforms.ToArray());
			Assert.Equal(WrapMode.PingPong, anim["INTRO-FRUTAS"].wrapMode);
			Assert.Empty(PlayerLoop.Exceptions);
		}
	}
}
