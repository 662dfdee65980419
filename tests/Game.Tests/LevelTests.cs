/*
 * Plays level 1-1 of world 0 end to end through the shared level fixture. Each test starts the
 * game, gets that level running, and drives it with drags, touches and key presses. It then
 * advances time with Seconds or Frames and checks the managers, the saved progress and the
 * screens. Assertions come only after the wait that lets the game react. Each test also asserts
 * that PlayerLoop.Exceptions is empty, so an error raised during those frames still fails it.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LevelTests : LevelTest
	{
		[Fact]
		public void ALevelSetsUpFromItsFileAndReleasesTheMonkeysAfterTheHelp()
		{
			StartGame();
			// Level 0 of world 0 is chosen before GameState is entered, so the state builds that
			// level. Two seconds later the help is still up and the items are not yet ready.
			Progress.SetLevel(0, 0);
			Global.RootFMS.ChangeState("GameState");
			Seconds(2f);
			Assert.NotNull(Object.FindObjectOfType(typeof(HelpManager)));
			Assert.False(ItemsManager.Instance.AllItemsReady);

			// Escape dismisses the help. The three seconds after it are when the items are
			// expected to become ready and the GO! warning to appear.
			Input.PressKey(KeyCode.Escape);
			Seconds(3f);

			Assert.Empty(PlayerLoop.Exceptions);
			// Level 1-1 holds four items, one for each point in BesideFruit used by the finishing
			// test.
			Assert.Equal(4, ItemsManager.Instance.AllItemsAmount);
			Assert.True(ItemsManager.Instance.AllItemsReady);
			Assert.All(LevelContainer.Instance.GetComponentsInChildren<Nut>(), n => Assert.True(n.Data.IsReady));
			Assert.Contains(Alive<Warning>(), w => w.GetComponent<exSpriteFont>().text == "GO!");
			Assert.True(MonkeyOf(0).enabled);
			Assert.Equal("Level 1-1", TopBar.Instance.LevelNameField.text);
		}
	

		[Fact]
		public void DraggingATailOverAFruitOfItsColourCollectsItAndScores()
		{
			StartGame();
			OpenLevel(0, 0);

			// Monkey 0 is dragged next to one fruit of its colour. One correct collection is
			// expected to give 1000 points, shown with a thousands separator, and to count one
			// move.
			Drag(0, new Vector3(-130, -220, 0));

			Assert.Empty(PlayerLoop.Exceptions);
			Assert.Equal(1, ItemsManager.Instance.GetCollectedRightAmountPerLevel());
			Assert.Equal(1000, ScoreManager.Instance.GetScore());
			Assert.Equal("1,000", TopBar.Instance.ScoreField.text);
			Assert.Equal(1, MovementCounter.Instance.Count);
			Assert.True(MonkeysManager.Instance.GetTotalTailsLength() > 200);
			// One of the four nuts is gone from the container after the collection.
			Assert.Equal(3, LevelContainer.Instance.GetComponentsInChildren<Nut>().Length);

			// An adder drifting up still flies to the top bar.
			Adder adder = new GameObject("Adder").AddComponent<exSpriteFont>().gameObject.AddComponent<Adder>();
			adder.transform.localPosition = new Vector3(200, -300, 0);
			adder.Animate();
			float x = 200;
			// Each pass reads x and then runs one frame. The loop stops after 150 frames or once
			// the adder is destroyed, which Unity's bool conversion reports as false, so x holds
			// the last position seen.
			for (int i = 0; i < 150 && adder; i++, Frames(1)) x = adder.transform.localPosition.x;
			Assert.InRange(x, -50f, 50f);
		}
	

		/// <summary>
		/// Monkey i is dragged to BesideFruit[i]. The four points are the corners (±130, ±220)
		/// around the centre.
		/// </summary>
		static readonly Vector3[] BesideFruit = {
			new Vector3(-130, -220, 0), new Vector3(130, -220, 0), new Vector3(-130, 220, 0), new Vector3(130, 220, 0)
		};

		[Fact]
		public void FinishingALevelSavesItsScoreStarsBadgeAndUnlocksAndShowsTheScoreScreen()
		{
			StartGame();
			OpenLevel(0, 0);

			// Every monkey reaches its own fruit with no waste, which is expected to earn the best
			// path, the badge and all three stars.
			for (int i = 0; i < 4; i++) Drag(i, BesideFruit[i]);
			Seconds(4f);

			Assert.Empty(PlayerLoop.Exceptions);
			Assert.True(ItemsManager.Instance.LevelIsSuccessful);
			Assert.True(ScoreManager.Instance.DidBestPath);
			Assert.True(ScreensManager.Instance.scoreIsActive);
			Assert.NotNull(Object.FindObjectOfType(typeof(ScoreScreen)));
			// The progress is read back through Load. Level 0 is checked for its saved results and
			// level 1 for being unlocked.
			BaseLevelData<InkMonkeyLevelScoreData> saved = LevelManager<InkMonkeyLevelScoreData>.Load().GetLevel(0, 0);
			Assert.True(saved.completed);
			Assert.Equal(ScoreManager.Instance.GetScore(), saved.score.bestScore);
			Assert.True(saved.score.badge);
			Assert.Equal(3, saved.score.GetAmountBestCapturedStars());
			Assert.False(LevelManager<InkMonkeyLevelScoreData>.Load().GetLevel(0, 1).locked);

			// All the fruit: the ink bar counts up to full.
			Seconds(10f);
			// With every fruit collected, the ink bar reaches 1, and its sprite height reaches 400
			// within a float tolerance.
			PercentBar ink = ((ScoreScreen)Object.FindObjectOfType(typeof(ScoreScreen))).InkBar;
			Assert.Equal(1f, ink.Percent);
			Assert.InRange(ink.Bar.GetComponent<exSprite>().height, 399.9f, 400f);
		}
	

		[Fact]
		public void WastingMoreThanTwoThirdsOfTheFruitFailsTheLevel()
		{
			StartGame();
			OpenLevel(0, 0);

			// Red's tail over the yellow, gray and blue fruits: each is wasted as it returns.
			Drag(0, new Vector3(150, -250, 0), new Vector3(150, 250, 0), new Vector3(-150, 250, 0));

			// Failure is set immediately after the drag, before any time passes. The score screen
			// still opens four seconds later, and the save keeps the level uncompleted.
			Assert.True(ItemsManager.Instance.LevelFailed);
			Assert.Equal(0f, ItemsManager.Instance.GetPercentCollectedRightPerLevel());
			Seconds(4f);
			Assert.Empty(PlayerLoop.Exceptions);
			Assert.True(ScreensManager.Instance.scoreIsActive);
			Assert.False(LevelManager<InkMonkeyLevelScoreData>.Load().GetLevel(0, 0).completed);
		}

		[Fact]
		public void TheNextLevelButtonMovesToTheNextLevelTheNextWorldOrTheFinalState()
		{
			StartGame();
			OpenLevel(0, 0);
			// The button's world position is read once and reused for all three touches.
			Vector3 next = NextButton.transform.position;

			// Level 1 is unlocked in progress so that the next button can move to it.
			Progress.GetLevel(0, 1).locked = false;
			TouchAt(next);
			Seconds(3f);
			Assert.Equal(1, LevelsManager.Instance.ActiveLevelIndex);
			Assert.True(ItemsManager.Instance.AllItemsReady);

			// From level 23 of world 0, next is expected to move to level 0 of world 1 once that
			// world is unlocked.
			Progress.SetLevel(0, 23);
			Progress.GetWorld(1).locked = false;
			TouchAt(next);
			Seconds(3f);
			Assert.Equal(1, LevelsManager.Instance.ActiveWorldIndex);
			Assert.Equal(0, LevelsManager.Instance.ActiveLevelIndex);
			Assert.True(ItemsManager.Instance.AllItemsReady);

			// After world 3 comes the bonus world.
			Progress.SetLevel(2, 23);
			System.Collections.Generic.List<string> states = new System.Collections.Generic.List<string>();
			// Every state entered is recorded, so FinalState counts as reached even if the active
			// state has changed again before the assertion.
			Global.RootFMS.OnAfterChange += s => states.Add(s.StateName);
			TouchAt(next);
			Seconds(3f);
			Assert.Contains("FinalState", states);
			Assert.Empty(PlayerLoop.Exceptions);
		}
	}
}
