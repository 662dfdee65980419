/*
 * Builds each in-level screen's object tree in code and registers it under the Resources path the
 * game loads it from. Every root comes from Blank with no parent, so it stays inactive while its
 * fields are wired, and Prefab activates it after registering. Buttons share one shape: a child
 * with a 60 by 60 collider, an exSprite, and a BaseButton or subclass carrying its id. Atlases
 * hold only named elements, and clips hold only empty frames.
 */
using UnityEngine;

namespace Game.Tests
{
	/// <summary>
	/// The in-level screens as the engine scene gives them: pause, score and help screens, the help
	/// popup, the confirmation box, the falling nut and the final state.
	/// </summary>
	public abstract partial class LevelTest
	{
		/// <summary>
		/// Elements carry only their names, in the order given.
		/// </summary>
		protected static exAtlas Atlas(params string[] names)
		{
			return new exAtlas { elements = System.Array.ConvertAll(names, n => new exAtlas.Element { name = n }) };
		}

		/// <summary>
		/// Each button is a child at (x, y) with a 60 by 60 collider 10 deep, an exSprite, and the
		/// component T holding its id.
		/// </summary>
		static T Button<T>(string id, Transform parent, float x, float y) where T : BaseButton
		{
			GameObject go = Blank("Button-" + id, parent);
			go.transform.localPosition = new Vector3(x, y, 0);
			go.AddComponent<BoxCollider>().size = new Vector3(60, 60, 10);
			go.AddComponent<exSprite>();
			T button = go.AddComponent<T>();
			button.id = id;
			return button;
		}

		/// <summary>
		/// Lays the buttons in a row from x -200 in steps of 100, so five ids sit at -200, -100, 0,
		/// 100 and 200. The id Reset gets a ResetPlayerDataButton; every other id gets a plain
		/// BaseButton.
		/// </summary>
		protected static BaseButton[] Buttons(Transform parent, float y, params string[] ids)
		{
			BaseButton[] buttons = new BaseButton[ids.Length];
			for (int i = 0; i < ids.Length; i++)
				buttons[i] = ids[i] == "Reset" ? Button<ResetPlayerDataButton>(ids[i], parent, -200 + 100 * i, y) : Button<BaseButton>(ids[i], parent, -200 + 100 * i, y);
			return buttons;
		}

		/// <summary>
		/// Given clip names, the first becomes the default animation, and every name, the first
		/// included, is also added to the list as a separate four-frame clip. With no names the
		/// sprite has no animation.
		/// </summary>
		static exSprite Sprite(string name, Transform parent, params string[] clips)
		{
			exSprite sprite = Child<exSprite>(name, parent);
			if (clips.Length > 0) {
				exSpriteAnimation animation = sprite.gameObject.AddComponent<exSpriteAnimation>();
				animation.defaultAnimation = Clip(clips[0], 4);
				foreach (string clip in clips) animation.animations.Add(Clip(clip, 4));
			}
			return sprite;
		}

		void RegisterScreens()
		{
			// Roots stay inactive until Prefab registers and activates them, so every field below
			// is set first.
			GameObject pause = Blank("PauseScreen", null);
			PauseScreen p = pause.AddComponent<PauseScreen>();
			p.shadow = Sprite("Shadow", pause.transform);
			p.container = Blank("Container", pause.transform);
			p.levelField = Child<exSpriteFont>("Level", p.container.transform);
			p.containerButtons = Blank("Buttons", p.container.transform).transform;
			// Reset is the fourth id, so it sits at x 100 and is the one ResetPlayerDataButton
			// here.
			p.buttons = Buttons(p.containerButtons, -100, "Home", "List", "Next", "Reset", "SoundTrack");
			p.NextLevelLockedButton = Blank("Locked", p.containerButtons);
			p.necesssaryItemsField = Child<exSpriteFont>("Necessary", p.NextLevelLockedButton.transform);
			p.instructionsField = Child<exSpriteFont>("Instructions", p.NextLevelLockedButton.transform);
			p.missingItemSprite = Sprite("Missing", p.NextLevelLockedButton.transform);
			// The missing-item atlas holds only the goldenfruit and bestpath elements; the score
			// screen uses the same pair.
			p.missingItemSprite.atlas = Atlas("goldenfruit", "bestpath");
			Prefab("Prefabs/Screens/PauseScreen", pause);

			GameObject score = Blank("ScoreScreen", null);
			ScoreScreen s = score.AddComponent<ScoreScreen>();
			Transform t = score.transform;
			s.TL = Blank("TL", t);
			s.starNut1 = Sprite("Star1", t).gameObject;
			s.starNut2 = Sprite("Star2", t).gameObject;
			s.starNut3 = Sprite("Star3", t).gameObject;
			s.bestPathBadge = Blank("BestPathBadge", t);
			s.highScoreBadge = Blank("HighScoreBadge", t);
			// Prefab returns the object it registers, so each badge is both registered under its
			// own path and handed to the screen as its prefab field.
			s.NewWorldUnlockedBadgePrefab = Prefab("Prefabs/Screens/NewWorldBadge", Blank("NewWorldBadge", null));
			s.NewLevelUnlockedBadgePrefab = Prefab("Prefabs/Screens/NewLevelBadge", Blank("NewLevelBadge", null));
			s.ButtonsContainer = Blank("Buttons", t);
			s.buttons = Buttons(s.ButtonsContainer.transform, -300, "List", "Restart", "Next", "Skip", "Twitter", "Facebook");
			s.NextLevelLockedButton = Blank("Locked", s.ButtonsContainer.transform);
			s.necesssaryItemsField = Child<exSpriteFont>("Necessary", s.NextLevelLockedButton.transform);
			s.instructionsField = Child<exSpriteFont>("Instructions", s.NextLevelLockedButton.transform);
			s.missingItemSprite = Sprite("Missing", s.NextLevelLockedButton.transform);
			s.missingItemSprite.atlas = Atlas("goldenfruit", "bestpath");
			s.Generator = Child<NutGenerator>("Generator", t);
			s.ScoreField = Child<exSpriteFont>("Score", t);
			s.LastScoreField = Child<exSpriteFont>("LastScore", t);
			s.LevelStatusField = Child<exSpriteFont>("Status", t);
			// The monkey atlas takes its element names from the screen's own MonkeysStatsNames.
			s.MonkeysAtlas = Atlas(s.MonkeysStatsNames);
			s.MonkeysSprite = Sprite("Monkeys", t);
			s.basketNuts = Sprite("Basket", t);
			s.Bg = Sprite("Bg", t);
			s.Emmiter = Child<ParticleEmitter>("Emitter", t);
			s.InkBar = Child<PercentBar>("InkBar", t);
			// The bar-top sprite and the two loose sprites under the ink bar loop their named
			// clips.
			s.InkBar.MaxSize = 400;
			s.InkBar.Bar = Sprite("Bar", s.InkBar.transform).transform;
			s.InkBar.BarTop = Sprite("BarTop", s.InkBar.transform, "InkBarLiquidTopLoop").transform;
			Sprite("LiquidTopBack", s.InkBar.BarTop, "InkBarLiquidTopLoop");
			Sprite("InkBarBubbles", s.InkBar.transform, "InkBarBubblesLoop");
			Prefab("Prefabs/Screens/ScoreScreen", score);

			GameObject nut = Blank("NutParticle", null);
			// Tagged with NutParticle.TAG, then registered as the nut particle prefab.
			nut.tag = NutParticle.TAG;
			nut.AddComponent<exSprite>();
			nut.AddComponent<NutParticle>();
			Prefab("Prefabs/Particles/NutParticle", nut);

			GameObject help = Blank("HelpScreen", null);
			HelpScreen h = help.AddComponent<HelpScreen>();
			h.shadow = Sprite("Shadow", help.transform);
			h.container = Blank("Container", help.transform);
			h.closeButton = Button<BaseButton>("Close", h.container.transform, 250, 400);
			GameObject pages = Blank("Pages", h.container.transform);
			// Three pages, matching the totalPage of 3 on the scroll that targets them.
			for (int i = 0; i < 3; i++) Child<HelpScreenImage>("Page" + i, pages.transform).gameObject.AddComponent<exSprite>();
			h.scroll = Child<Scrollable>("Scroll", help.transform);
			h.scroll.target = pages;
			h.scroll.totalPage = 3;
			h.Atlases = new[] { Atlas("hidden") };
			Prefab("Prefabs/Screens/HelpScreen", help);

			GameObject popup = Blank("HelpManager", null);
			HelpManager m = popup.AddComponent<HelpManager>();
			m.shadow = Sprite("Shadow", popup.transform);
			m.container = Blank("Container", popup.transform);
			m.target = Sprite("Page", m.container.transform);
			m.button = Button<BaseButton>("Close", m.container.transform, 0, -300);
			// Two atlases, one with the element names 0 and 1 and one with 2 to 4.
			m.Atlases = new[] { Atlas("0", "1"), Atlas("2", "3", "4") };
			Prefab("Prefabs/Screens/HelpManager", popup);

			GameObject box = Blank("ConfirmationBox", null);
			// Tagged with ConfirmationBox.TAG.
			box.tag = ConfirmationBox.TAG;
			ConfirmationBox c = box.AddComponent<ConfirmationBox>();
			c.confirmButton = Button<BaseButton>("confirm", box.transform, -100, 0);
			c.cancelButton = Button<BaseButton>("cancel", box.transform, 100, 0);
			c.messageField = Child<exSpriteFont>("Message", box.transform);
			Prefab("Prefabs/Interface/ConfirmationBox", box);

			GameObject final = Blank("FinalState", null);
			FinalState f = final.AddComponent<FinalState>();
			f.historyAnim = final.AddComponent<Animation>();
			// The history animation's only clip, Default Take, is 12 seconds long.
			f.historyAnim.AddClip(new AnimationClip { length = 12f }, "Default Take");
			f.skipButton = Button<BaseButton>("Skip", final.transform, 300, 450);
			Prefab("Game/States/FinalState", final);
		}
	}
}
