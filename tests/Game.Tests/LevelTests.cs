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
			Progress.SetLevel(0, 0);
			Global.RootFMS.ChangeState("GameState");
			Seconds(2f);
			Assert.NotNull(Object.FindObjectOfType(typeof(HelpManager)));
			Assert.False(ItemsManager.Instance.AllItemsReady);

			Input.PressKey(KeyCode.Escape);
			Seconds(3f);

			Assert.Empty(PlayerLoop.Exceptions);
			Assert.Equal(4, ItemsManager.Instance.AllItemsAmount);
			Assert.True(ItemsManager.Instance.AllItemsReady);
			Assert.All(LevelContainer.Instance.GetComponentsInChildren<Nut>(), n => Assert.True(n.Data.IsReady));
			Assert.Contains(Alive<Warning>(), w => w.GetComponent<exSpriteFont>().text == "GO!");
			Assert.True(MonkeyOf(0).enabled);
			Assert.Equal("Level 1-1", TopBar.Instance.LevelNameField.text);
		}
	}
}
