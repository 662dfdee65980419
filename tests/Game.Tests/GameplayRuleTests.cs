/*
 * Plays short levels built from item lists through LevelTest's helpers and checks the rules
 * through the managers' counters, the score, and which notifications or items are still alive.
 * Every test calls StartGame, then OpenLevelWith a tail length, a move count and the items; a
 * later OpenLevelWith restarts the same level with new data. The tests treat red as colour 0,
 * yellow as 1 and blue as 2, and each ends by asserting that no frame threw.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class GameplayRuleTests : LevelTest
	{
		/// <summary>
		/// A blue fruit placed away from the paths the tests drag, added to most of the levels.
		/// </summary>
		static readonly ItemData FarBlue = Item("Nut", "Blue", 150, 250);

		[Fact]
		public void AFruitOfAnotherColourIsWastedAndDropsTheGrabbedOnes()
		{
			StartGame();
			// Four fruits are placed. After the drag the red and yellow are gone while blue and
			// gray remain, which the count of two checks.
			OpenLevelWith(1600, 4, Item("Nut", "Red", -100, -150), Item("Nut", "Yellow", -210, -330), FarBlue, Item("Nut", "Gray", 150, -250));

			// Returning, the tail grabs the red fruit, then meets the yellow one.
			Drag(0, new Vector3(-90, -135, 0));

			// Nothing counts as collected right and no score is given, though two fruits count as
			// collected and the level is not failed.
			Assert.Equal(0, ItemsManager.Instance.GetCollectedRightAmountPerLevel());
			Assert.Equal(2, ItemsManager.Instance.Collected);
			Assert.Equal(0, ScoreManager.Instance.GetScore());
			Assert.Equal(2, LevelContainer.Instance.GetComponentsInChildren<Nut>().Length);
			Assert.False(ItemsManager.Instance.LevelFailed);
			Assert.Empty(PlayerLoop.Exceptions);
		}

		[Fact]
		public void TwoTailsMeetingMixTheirColourAndAMixedFruitScoresTenTimesAndOneMegaChain()
		{
			StartGame();
			OpenLevelWith(5000, 4, Item("Nut", "Purple", -100, 300), FarBlue);

			// Red's tail is led onto the blue monkey, whose tail then goes on mixed.
			Press(0);
			// The path rises to (-280, 400), just below the blue monkey at (-280, 420), then turns
			// back down to the purple fruit at (-100, 300).
			MoveThrough(new Vector3(-280, 400, 0), new Vector3(-275, 415, 0), new Vector3(-90, 295, 0));
			Assert.Equal(Colors.Instance.ColorIdFrom(0, 2), MonkeyOf(2).MixColorId);
			Assert.Equal(Colors.Instance.ColorIdFrom(0, 2), MonkeyOf(0).MixColorId);
			Release();
			// Waits up to 150 frames for every monkey to be idle, then two more frames.
			for (int i = 0; i < 150 && !MonkeysManager.Instance.AllMonkeysAreIddle; i++) Frames(1);
			Frames(2);

			Assert.Equal(1, ItemsManager.Instance.GetCollectedRightAmountPerLevel());
			// The mixed fruit scores 10000. Three seconds later the mega chain has added 100000,
			// for 110000.
			Assert.Equal(10000, ScoreManager.Instance.GetScore());
			Assert.Single(Alive<MegaChain>());
			Seconds(3f);
			Assert.Equal(110000, ScoreManager.Instance.GetScore());

			// A second mix of the same colour, led by blue, moves to the front.
			MonkeysManager.Instance.AddToMegaChainColorIds(0, 4);
			MonkeysManager.Instance.AddToMegaChainColorIds(2, 4);
			MonkeysManager.Instance.PrioritizeMegaChainColorIds(2, 4);
			// The expected order after prioritising is 2, 4, then 0.
			Assert.Equal(new[] { 2, 4, 0 }, MonkeysManager.Instance.megaChainColorIds);
			Assert.Empty(PlayerLoop.Exceptions);
		}

		[Fact]
		public void AChainFiresOnceWhenEveryFruitOfAColourIsHeld()
		{
			StartGame();
			OpenLevelWith(1600, 4, Item("Nut", "Red", -220, -330), Item("Nut", "Red", -150, -230), FarBlue);

			// The drag ends at (-140, -215), beside the red fruit at (-150, -230), and passes the
			// one at (-220, -330) on the way, so both reds can be grabbed.
			Press(0);
			MoveThrough(new Vector3(-140, -215, 0));
			Release();
			// Waits up to 60 frames for both reds to be grabbed, then three frames more.
			for (int i = 0; i < 60 && ItemsManager.Instance.Grabbed < 2; i++) Frames(1);
			Frames(3);

			// Holding every red fires exactly one Chain and no SuperChain.
			Assert.Equal(2, ItemsManager.Instance.Grabbed);
			Assert.Single(Alive<Chain>());
			Assert.Empty(Alive<SuperChain>());
			Assert.Empty(PlayerLoop.Exceptions);
		}

		[Fact]
		public void ASpiderHurtsAnotherColourAndExplodesOnItsOwnRepaintingTheFruitAround()
		{
			StartGame();
			OpenLevelWith(5000, 4, Item("Zarachne", "Red", 0, -300), Item("Nut", "Blue", 0, -180), Item("Nut", "Gray", 150, 250));

			// The yellow monkey's tail reaches the red spider, which counts as a bad item for it,
			// and the spider is still alive two seconds later.
			Press(1);
			MoveThrough(new Vector3(20, -300, 0));
			Assert.True(MonkeyOf(1).BadItemCollected);
			Release();
			Seconds(2f);
			Assert.Single(Alive<Zarachne>());

			// Red's own tail then explodes the spider. The blue fruit at x 0 is repainted to
			// colour 0, leaving one collectable of that colour.
			Drag(0, new Vector3(-20, -300, 0));

			Assert.Empty(Alive<Zarachne>());
			Nut painted = null;
			// The painted fruit is found by its x of 0, the only fruit there.
			foreach (Nut nut in LevelContainer.Instance.GetComponentsInChildren<Nut>()) if (nut.transform.position.x == 0) painted = nut;
			Assert.Equal(0, painted.Data.ColorId);
			Assert.Equal(1, ItemsManager.Instance.GetCollectableAmountPerColor(0));

			// A restart while a tail is out leaves none of its colliders on.
			Press(2);
			MoveThrough(new Vector3(-200, 100, 0));
			// The restart comes straight after the move, with the tail still out and never
			// released.
			LevelsManager.Instance.RestartLevel();
			Assert.DoesNotContain(Alive<BoxCollider>(), c => c.enabled && c.CompareTag(TailColliders.TAG));
			Assert.Empty(PlayerLoop.Exceptions);
		}

		[Fact]
		public void ACreatureSwaysAboutItsPlace()
		{
			StartGame();
			ItemData moloch = Item("Moloch", "Red", 0, 100);
			// The creature may sway up to 30 units either side of its start at x 0, and three
			// frames are enough to move it.
			moloch.OscX = 30;
			moloch.OscSpeedPX = 0.2f;
			OpenLevelWith(1600, 4, moloch, FarBlue);
			Transform creature = Alive<Moloch>()[0].transform;
			float x = creature.position.x;
			Frames(3);
			Assert.NotEqual(x, creature.position.x);
			Assert.InRange(creature.position.x, -30f, 30f);
			Assert.Empty(PlayerLoop.Exceptions);
		}

		[Fact]
		public void AChameleonFruitCyclesItsColours()
		{
			StartGame();
			OpenLevelWith(1600, 4, Item("ChameleonNut", "Red-Yellow", -150, -250), FarBlue);
			ChameleonNut chameleon = LevelContainer.Instance.GetComponentInChildren<ChameleonNut>();

			// Item sets a one-second chameleon delay. Each pass waits up to 45 frames for the
			// colour id to switch between 0 and 1, and the per-colour counts must follow the
			// switch.
			for (int change = 0; change < 2; change++) {
				int before = chameleon.Data.ColorId;
				for (int i = 0; i < 45 && chameleon.Data.ColorId == before; i++) Frames(1);
				Assert.Equal(1 - before, chameleon.Data.ColorId);
				Assert.Equal(1, ItemsManager.Instance.GetCollectableAmountPerColor(1 - before));
				Assert.Equal(0, ItemsManager.Instance.GetCollectableAmountPerColor(before));
			}
			Assert.Empty(PlayerLoop.Exceptions);
		}

		[Fact]
		public void TheBestPathIsLostOnTooManyMovesOrTooMuchTail()
		{
			StartGame();
			// Only one move is allowed. The first drag uses it, so the second press computes the
			// best path and warns that no moves are left.
			OpenLevelWith(1600, 1, Item("Nut", "Red", -150, -250), Item("Nut", "Yellow", 150, -250), FarBlue);
			Drag(0, new Vector3(-130, -220, 0));
			Assert.False(BestPathMovements.Instance.PointsComputed);
			Press(1);
			MoveThrough(new Vector3(130, -220, 0));
			Assert.True(BestPathMovements.Instance.PointsComputed);
			Assert.Contains(Alive<WarningSmall>(), w => w.GetComponent<exSpriteFont>().text == "NO MOVES LEFT!");
			Release();
			Seconds(2f);

			// The level restarts with a tail length of 100. From the press point (-275, -415) to
			// (-130, -220) is about 243 units, well past that length, so the tail-length warning
			// shows.
			OpenLevelWith(100, 4, Item("Nut", "Red", -150, -250), FarBlue);
			Assert.False(BestPathMovements.Instance.PointsComputed);
			Press(0);
			MoveThrough(new Vector3(-130, -220, 0));
			Assert.True(BestPathMovements.Instance.PointsComputed);
			Assert.Contains(Alive<WarningSmall>(), w => w.GetComponent<exSpriteFont>().text == "NO TAIL LENGTH LEFT!");
			Assert.Empty(PlayerLoop.Exceptions);
		}
	}
}
