/*
 * Tests for interface widgets: a bottom bar that slides in and out with a title, a circular bar
 * that maps a value to an animation frame, a row of star sprites, and star and badge counters.
 * Each test builds its GameObject inactive, sets the component's fields, and only then activates
 * it, so those fields are in place when the component starts up.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Small interface pieces that the screens are made of.
	/// </summary>
	public class WidgetTests : GameTest
	{
		/// <summary>
		/// Element order decides sprite indices: with ("nutOff", "nutOn"), the off texture is index
		/// 0 and the on texture is index 1.
		/// </summary>
		static exAtlas Atlas(params string[] names)
		{
			exAtlas atlas = new exAtlas();
			atlas.elements = System.Array.ConvertAll(names, n => new exAtlas.Element { name = n });
			return atlas;
		}

		[Fact]
		public void BottomBarShowsAnUnescapedTitleAndHidesItOnce()
		{
			GameObject go = new GameObject("BottomBar");
			go.SetActive(false);
			go.transform.position = new Vector3(0, -400, 0);
			BottomBar bar = go.AddComponent<BottomBar>();
			bar.levelTitle = new GameObject("title").AddComponent<exSpriteFont>();
			go.SetActive(true);
			// Once active, the bar sits 150 units below its placed -400, at -550.
			Assert.Equal(-550, go.transform.position.y, 3);

			// The argument holds a literal backslash followed by n, and the label must show a real
			// line break instead.
			bar.SetLevelTitle("First\\nlevel");
			Assert.Equal("First\nlevel", bar.levelTitle.text);
			Seconds(1.1f);
			Assert.Equal(-400, go.transform.position.y, 3);

			bar.HideLevelTitle();
			Seconds(1f);
			// The second hide call lands while the first is still running; the bar must still
			// settle at -550 with no exceptions logged.
			bar.HideLevelTitle();
			Seconds(3.2f);
			Assert.Equal(-550, go.transform.position.y, 3);
			Assert.Empty(PlayerLoop.Exceptions);
		}

		static CircularBar MakeCircularBar(int frames)
		{
			GameObject go = new GameObject("bar");
			go.SetActive(false);
			go.AddComponent<exSprite>();
			exSpriteAnimation animation = go.AddComponent<exSpriteAnimation>();
			animation.defaultAnimation = new exSpriteAnimClip { name = "fill" };
			// The clip gets one empty frame per step, so 11 frames give indices 0 to 10.
			for (int i = 0; i < frames; i++) animation.defaultAnimation.frameInfos.Add(new exSpriteAnimClip.FrameInfo());
			CircularBar bar = go.AddComponent<CircularBar>();
			go.SetActive(true);
			return bar;
		}

		[Fact]
		public void CircularBarFillsByLengthAndAFlippedOneCountsFromTheEnd()
		{
			CircularBar bar = MakeCircularBar(11);
			Assert.False(bar.Sprite.renderer.enabled);

			bar.Init(0.5f, 1f, false, Color.red, 0, 0f);
			Assert.True(bar.Sprite.renderer.enabled);
			Assert.True(bar.IsIddle());
			// With eleven frames, an update of 8 lands on frame 4; the flipped bar below lands on
			// 6, which is 10 minus 4, counted back from its last frame.
			bar.UpdateBar(8f);
			Assert.Equal(4, bar.Frame);
			Assert.Equal(4, bar.GetComponent<exSpriteAnimation>().GetCurrentAnimation().frame);
			Assert.False(bar.IsIddle());

			CircularBar flipped = MakeCircularBar(11);
			flipped.Init(0.5f, 1f, true, Color.blue, 1, 0f);
			Assert.True(flipped.Sprite.scale.x < 0);
			Assert.Equal(10, flipped.Frame);
			Assert.True(flipped.IsIddle());
			flipped.UpdateBar(8f);
			Assert.Equal(6, flipped.Frame);
			// Reset goes to frame 0 even for a flipped bar, and the bar is no longer idle.
			flipped.ResetBar();
			Assert.Equal(0, flipped.Frame);
			Assert.False(flipped.IsIddle());
		}

		[Fact]
		public void NutControllerShowsTheBestStars()
		{
			exAtlas atlas = Atlas("nutOff", "nutOn");
			GameObject go = new GameObject("nuts");
			NutController controller = go.AddComponent<NutController>();
			controller.nuts = new exSpriteStateController[3];
			for (int i = 0; i < 3; i++) {
				GameObject nut = new GameObject("nut" + i);
				exSprite sprite = nut.AddComponent<exSprite>();
				sprite.atlas = atlas;
				controller.nuts[i] = nut.AddComponent<exSpriteStateController>();
				controller.nuts[i].states = new List<exSpriteState> {
					new exSpriteState { name = "Enable", textureName = "nutOn" },
					new exSpriteState { name = "Disable", textureName = "nutOff" }
				};
			}

			// Enabled nuts show "nutOn" (index 1) and disabled ones show "nutOff" (index 0).
			controller.Init(new[] { true, true, false });

			Assert.Equal(new[] { 1, 1, 0 }, System.Array.ConvertAll(controller.nuts, n => n.GetComponent<exSprite>().index));
		}

		[Fact]
		public void UserInfoPadsTheStarAndBadgeTotals()
		{
			// Levels 0 to 2 get fruit scores of 1, 1 and 0.5, and level 3 is left unscored; only
			// level 3 has no badge. Stars are padded to three digits and badges to two.
			LevelManager<InkMonkeyLevelScoreData> manager = LevelManager<InkMonkeyLevelScoreData>.Create(1, 4);
			manager.GetLevel(0, 0).score.SetPercentFruitCaptured(1f);
			manager.GetLevel(0, 1).score.SetPercentFruitCaptured(1f);
			manager.GetLevel(0, 2).score.SetPercentFruitCaptured(0.5f);
			for (int i = 0; i < 4; i++) manager.GetLevel(0, i).score.SetBadge(i != 3);

			GameObject go = new GameObject("UserInfo");
			go.SetActive(false);
			UserInfo info = go.AddComponent<UserInfo>();
			info.labelStars = new GameObject("stars").AddComponent<exSpriteFont>();
			info.labelBadge = new GameObject("badges").AddComponent<exSpriteFont>();
			go.SetActive(true);

			Assert.Equal("007", info.labelStars.text);
			Assert.Equal("03", info.labelBadge.text);
		}
	}
}
