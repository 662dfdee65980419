/*
 * Builds two GUI test scenes on plain objects and checks what one frame of each draws, through the
 * labels recorded in GUI.Drawn; Count tallies exact matches.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class GUITests : GameTest
	{
		static int Count(string text)
		{
			return GUI.Drawn.FindAll(delegate(string s) { return s == text; }).Count;
		}

		[Fact]
		public void ListSceneDrawsItsWindowAndTheButtonsTheListShows()
		{
			GameObject go = new GameObject("GUI");
			go.AddComponent<GUIRender>();
			go.AddComponent<Test_GUIList>();
			GUI.Drawn.Clear();
			Frames(1);

			Assert.Empty(PlayerLoop.Exceptions);
			Assert.Equal(1, Count("Teste Group"));
			// Integer division: as many whole buttons of GUIButton.HEIGHT as fit in 300.
			Assert.Equal(300 / (int)GUIButton.HEIGHT, Count("oi"));
		}

		[Fact]
		public void XMLBuilderSceneBuildsTheWindowsOfItsTargetsShippedAsset()
		{
			GameObject scene = new GameObject("Scene");
			scene.SetActive(false);
			scene.AddComponent<TestGUIXMLBuilder>().target = new GameObject("Menu");
			scene.SetActive(true);
			Frames(1);
			// Drawn is cleared after the first frame, so only the second frame's window and button
			// are compared.
			GUI.Drawn.Clear();
			Frames(1);

			Assert.Empty(PlayerLoop.Exceptions);
			Assert.Equal(new[] { "Menu", "Play" }, GUI.Drawn.ToArray());
		}
	}
}
