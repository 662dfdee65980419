/*
 * Runs one play level at a time as a scene singleton. SetupLevel tears down the previous level,
 * swaps in the world's background and loads the level's data from a file under the persistent
 * folder. It then builds the items and monkeys, counts and logs the play, saves progress and sets
 * the music. StartLevelCompleteVerification waits until the board has settled, records the result
 * if enough was collected, and hands off to ShowScoreScreen. SetupNextLevel and RestartLevel both
 * route back into SetupLevel. Coroutines and invokes are named by string, so ClearActualLevel can
 * stop any still pending from the last level.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;


using UnityEngine;

public class LevelsManager : MonoBehaviour
{
    /// <summary>
    /// Level index within the current world. SetupLevel sets it, and SetupNextLevel advances it or
    /// sets it back to 0 for a new world.
    /// </summary>
    private int _activeLevelIndex;

    /// <summary>
    /// Set in Awake, so the last LevelsManager to wake becomes the one that Instance returns.
    /// </summary>
    static LevelsManager instance;

    /// <summary>
    /// Stays null until the first SetupLevel, so the tail-length and minimum-movement properties
    /// can only be read after that call.
    /// </summary>
    LevelData currentLevel;
  
    /// <summary>
    /// Copied from levelManager after a completed level has been saved, so the score screen can
    /// read what was unlocked.
    /// </summary>
    bool _hasWorldUnlocked;
    bool _hasLevelUnlocked;

    BackgroundItem background;

    public static LevelsManager Instance
    {
        get
        {
            return instance;
        }
        set
        {
            instance = value;
        }
    }

    /// <summary>
    /// Fetched at the start of SetupLevel. ActiveWorldIndex, RestartLevel, SetupNextLevel and
    /// HasNextLevel read it, so they need a SetupLevel to have run first.
    /// </summary>
    LevelManager<InkMonkeyLevelScoreData> levelManager;
    /// <summary>
    /// True while the help prefab owns the call to ShowLevelPreparation, so SetupLevel does not
    /// call it a second time.
    /// </summary>
    bool _helpManagerActive;
    /// <summary>
    /// Keeps ClearActualLevel from doing anything until the first SetupLevel has finished, because
    /// before that there is nothing to tear down.
    /// </summary>
    bool _firstLevelSetup = true;

    void Awake()
    {
        instance = this;
    }

    public int LevelTotalTailsLength
    {
        get { return currentLevel.LevelTailLength; }
    }

    public int LevelMinimumMovements
    {
        get { return currentLevel.LevelMinimumMovements; }
    }

    public bool HasWorldUnlocked
    {
        get
        {
            return _hasWorldUnlocked;
        }
        set
        {
            _hasWorldUnlocked = value;
        }
    }

    public bool HasLevelUnlocked
    {
        get
        {
            return _hasLevelUnlocked;
        }
        set
        {
            _hasLevelUnlocked = value;
        }
    }

    public LevelData ActiveLevelData
    {
        get
        {
            return currentLevel;
        }
    }

    public int ActiveWorldIndex
    {
        get
        {
            return levelManager.GetCurrentWorld ().index;
        }
    }

    public int ActiveLevelIndex
    {
        get
        {
            return _activeLevelIndex;
        }
    }

    /// <summary>
    /// Builds a fresh level. The teardown and the background come first, then the data load, help,
    /// items, monkeys and best-path setup, then the play count, analytics, save and music.
    /// CreateBackground reads levelManager's current world rather than worldIndex, so callers must
    /// select the world first, as SetupNextLevel does.
    /// </summary>
    public void SetupLevel(int worldIndex, int levelIndex)
    {
        levelManager = LevelManager<InkMonkeyLevelScoreData>.Get ();

        // Destro o level atual
        ClearActualLevel();

        CreateBackground ();

        _activeLevelIndex = levelIndex;

        // The compare runs before ACTIVE_SET_INDEX is overwritten below. For example, if the set
        // index is 1 and the call is (2, 3), ACTIVE_LEVEL_INDEX becomes 0 and the set index
        // becomes 2. A call of (1, 3) keeps level 3.
        if (worldIndex != Global.ACTIVE_SET_INDEX)
        {
            Global.ACTIVE_LEVEL_INDEX = 0;
        } else
        {
            Global.ACTIVE_LEVEL_INDEX = levelIndex;
        }

        Global.ACTIVE_SET_INDEX = worldIndex;

        currentLevel = GetLevelDataByIndex(worldIndex, levelIndex);

        _helpManagerActive = false;

        // When help opens, the preparation screen is shown by the help's callback once help
        // finishes, not directly.
        if (currentLevel.showHelpOnOpen)
        {
            HelpManager helpManager = Instantiate( Resources.Load("Prefabs/Screens/HelpManager", typeof(HelpManager)) ) as HelpManager;
            helpManager.callBack = GamePlayController.Instance.ShowLevelPreparation;
            helpManager.ShowHelpByID(currentLevel.tutoriaID);

            // Parenteando o help ao game manager
            helpManager.transform.parent = this.transform.parent;

            // Remembers the tutorial just shown and saves the preference right away.
            BasePlayerPreference<JaltaNiaPreference>.Get().LastTutorialViewed = currentLevel.tutoriaID;
            BasePlayerPreference<JaltaNiaPreference>.Save ();

            _helpManagerActive = true;
        }

        ItemsManager.Instance.CreateItems(currentLevel);

        MonkeysManager.Instance.SetupMonkeys(currentLevel);

        BestPathMovements.Instance.Setup();
        
        if (!_helpManagerActive)
        {
            GamePlayController.Instance.ShowLevelPreparation();
        }

        // Goes up on every setup, first play and restart alike, so it counts plays. It is logged
        // under "Plays".
        levelManager.GetCurrentLevel().score.amountRestartLevel++;

        // The timed event name is 1-based, so world 0, level 2 gives "Fase 1,3".
        // VerifyIfLevelIsComplete ends an event built the same way, so both formats must stay
        // identical.
        if (!Global.RootFMS.IsReloaded) {
            Flurry.LogEventTimedWithArguments (
                string.Format ("Fase {0},{1}", worldIndex + 1, levelIndex + 1),
                new string[]{
                    "Plays", levelManager.GetCurrentLevel ().score.amountRestartLevel.ToString (),
                    "Stars", levelManager.GetCurrentLevel ().score.GetAmountBestCapturedStars ().ToString (),
                    "BestPath", levelManager.GetCurrentLevel ().score.badge.ToString (),
                    "Tail Length", MonkeysManager.Instance.GetTotalTailsLength ().ToString (),
                    "Moves", MovementCounter.Instance.Count.ToString (),
                    "Completed", levelManager.GetCurrentLevel ().completed.ToString ()
                });
        }

        // Persists the play count that was just incremented.
        levelManager.Save (false, false);

        // Music
        if (Global.SoundTrackAudioManager.IsPlaying ("MainSoundTrack")) {
            // A track that is already playing is only brought to the gameplay volume. Otherwise it
            // starts fresh at that volume.
            Global.SoundTrackAudioManager.FadeVolume ("MainSoundTrack", GamePlayController.Instance.MainTrackVolume, 0.05f, false);
        } else {
            Global.SoundTrackAudioManager.PlayAudio ("MainSoundTrack", true, GamePlayController.Instance.MainTrackVolume, 0f);
        }

        // From now on, each later SetupLevel tears down the previous level first.
        _firstLevelSetup = false;
    }

    /// <summary>
    /// The prefab name ends with the world index, so world 2 uses "BackgroundGame2". An existing
    /// background with that name is kept. A different one is destroyed and the right one is loaded
    /// from Resources.
    /// </summary>
    void CreateBackground ()
    {
        string backgroundName = "BackgroundGame" + levelManager.GetCurrentWorld().index;

        background = FindObjectOfType(typeof(BackgroundItem)) as BackgroundItem;

        if (background != null && background.gameObject.name != backgroundName) {
            Destroy(background.gameObject);
            background = null;
        }

        if (background == null) {
            GameObject go = Instantiate( Resources.Load("Game/States/Backgrounds/Game/" + backgroundName) ) as GameObject;
            go.transform.parent = gameObject.transform.parent;
            // Stripping "(Clone)" makes the name match backgroundName, so the next setup in the
            // same world reuses this object.
            go.name = go.name.Replace("(Clone)", String.Empty);
        }
    }

    /// <summary>
    /// Tries the next level of this world, then the first level of the next world. With neither, it
    /// moves to a final state for the free version or a bonus world. A locked next level only logs,
    /// and a locked non-bonus next world does nothing.
    /// </summary>
    public void SetupNextLevel()
    {
        if (levelManager.HasNextLevel ()) {
            if (!levelManager.GetNextLevel ().locked) {
                _activeLevelIndex++;
                levelManager.SetLevel (_activeLevelIndex);
                SetupLevel (levelManager.GetCurrentWorld ().index, _activeLevelIndex);
            } else {
                Debug.Log ("Nao existe proximo mundo, esse metodo nao deveria ser chamado");
            }
        } else if (levelManager.HasNextWorld ()) {
            // A bonus next world is never entered here. The game switches to FinalState instead.
            if (levelManager.GetNextWorld ().isBonus) {
                Global.RootFMS.ChangeState ("FinalState", "Loader", false);
            } else if (!levelManager.GetNextWorld ().locked) {
                _activeLevelIndex = 0;
                int worldIndex = levelManager.GetNextWorld ().index;
                levelManager.SetWorld (worldIndex);
                levelManager.SetLevel (_activeLevelIndex);
                SetupLevel (worldIndex, _activeLevelIndex);
            }
        } else if (Global.IS_FREE_VERSION) {
            Global.RootFMS.ChangeState ("FreeFinalState", "Loader", false);
        } else if (levelManager.GetCurrentWorld ().isBonus) {
			// The bonus-content flag is saved before the state change.
			BasePlayerPreference<JaltaNiaPreference>.Get ().ShowBonusContent = true;
			BasePlayerPreference<JaltaNiaPreference>.Save ();
            Global.RootFMS.ChangeState ("FinalBonusState", "Loader", false);
        }
    }

    /// <summary>
    /// Carrega a informação do nivel clicado na tela de menu
    /// </summary>
    /// <returns>The level data by index.</returns>
    /// <param name="worldIndex">World index.</param>
    /// <param name="levelIndex">Level index.</param>
    public LevelData GetLevelDataByIndex(int worldIndex, int levelIndex)
    {
        // The file path is PERSISTENT_DATA_FOLDER/Levels/world/level.gdf, so world 1, level 4
        // reads Levels/1/4.gdf. A missing file is first written from a default LevelData, so the
        // Deserialize call has a file to read.
        if (!File.Exists ((CoreLevelDef.PERSISTENT_DATA_FOLDER + "/Levels/" + worldIndex + "/" + levelIndex + ".gdf"))) {
            new SerializeHelper<LevelData> ().Serialize ((CoreLevelDef.PERSISTENT_DATA_FOLDER + "/Levels/" + worldIndex + "/" + levelIndex + ".gdf"), new LevelData ());
        }

        return new SerializeHelper<LevelData>().Deserialize(CoreLevelDef.PERSISTENT_DATA_FOLDER + "/Levels/" + worldIndex + "/" + levelIndex + ".gdf");
    }

    /// <summary>
    /// Destro o level atual
    /// </summary>
    public void ClearActualLevel()
    {
        // Before the first setup nothing exists yet, so there is nothing to reset.
        if (_firstLevelSetup) {
            return;
        }

        // Unity's string StopCoroutine only stops coroutines started by name, which is how this
        // class starts them. The pending SetupNextLevel and RestartLevel invokes are cancelled as
        // well, so none of them fires into the new level.
        StopCoroutine("VerifyIfLevelIsComplete");
        CancelInvoke("SetupNextLevel");
        CancelInvoke("RestartLevel");
        StopCoroutine("ShowScoreScreen");

        HudManager.Instance.HideTailZoom();

        NotificationsManager.Instance.Reset();

        ItemsManager.Instance.Reset();
        MonkeysManager.Instance.Reset();

        ScoreManager.Instance.Reset();
        TopBar.Instance.SetLevelName(String.Empty);
        BottomBar.Instance.SetLevelTitle(String.Empty);

        BestPathMovements.Instance.Reset();

        ScreensManager.Instance.HideActiveScreen();

        MovementCounter.Instance.Reset();

        ItemSplatter.Clear();
    }

    /// <summary>
    /// Reuses levelManager's current world and level, so it sets up the same level again and raises
    /// its play count.
    /// </summary>
    public void RestartLevel()
    {
        SetupLevel(levelManager.GetCurrentWorld ().index, levelManager.GetCurrentLevel().index);
    }

    /// <summary>
    /// Started by name so that ClearActualLevel can stop it.
    /// </summary>
    public void StartLevelCompleteVerification()
    {
        StartCoroutine("VerifyIfLevelIsComplete");
    }

    IEnumerator VerifyIfLevelIsComplete()
    {	
        // Always true, so each comparison with it simply tests whether notifications are active.
        bool forceWait = true;

        bool verifyNotification = true;

        while (verifyNotification)
        {
            // Keeps waiting while best-path points are uncomputed, any monkey is not idle, or a
            // notification is showing.
            verifyNotification = !BestPathMovements.Instance.PointsComputed || !MonkeysManager.Instance.AllMonkeysAreIddle || NotificationsManager.Instance.HasActiveNotifications == forceWait;

            // On a failed level, only active notifications hold the loop.
            if (ItemsManager.Instance.LevelFailed) {
                verifyNotification = NotificationsManager.Instance.HasActiveNotifications == forceWait;
            }

            yield return 0.2f;
        }

        bool levelDidComplete = false;

        // Taken before SetScore, so it holds the previous best. IsBestScore is cleared so a run
        // that does not complete is never flagged as best.
        ScoreManager.Instance.LastScore = levelManager.GetCurrentLevel().score.bestScore;
		ScoreManager.Instance.IsBestScore = false;

		// Any collected share of 0.01 or more counts as complete, so 0.5 passes and 0.005 does
		// not.
		if (ItemsManager.Instance.GetPercentCollectedRightPerLevel() >= 0.01f)
		{
			levelDidComplete = true;

            BaseLevelData<InkMonkeyLevelScoreData> levelData = levelManager.GetCurrentLevel ();

            // Salvando no preference o percentual
            levelData.score.SetScore(ScoreManager.Instance.GetScore());
            levelData.completed = true;
            levelData.score.SetPercentFruitCaptured (ItemsManager.Instance.GetPercentCollectedRightPerLevel());
            levelData.score.SetBadge(ScoreManager.Instance.DidBestPath);

            // Marking the world completed makes this prompt fire at most once per world. The other
            // branch needs a full version, a world after the first, level index 4 and three stars.
            if (levelManager.HasAllLevelsCompleteAtWorld () && !levelManager.GetCurrentWorld ().completed && levelManager.HasNextWorld()) {
                levelManager.GetCurrentWorld ().completed = true;
                Appirater.ShowRatingAlert ();
            } else if (!Global.IS_FREE_VERSION && levelManager.currentWorld > 0 && levelManager.GetCurrentLevel().index == 4 && levelManager.GetCurrentLevel().score.GetAmountCapturedStars () == 3) {
                Appirater.ShowRatingAlert ();
            }

            levelManager.Save (true, true);

            // Read after Save(true, true) to pick up what that save unlocked.
            _hasWorldUnlocked = levelManager.HasUnlockedNewWorld;
			_hasLevelUnlocked = levelManager.HasUnlockedNewLevel;

            ScoreManager.Instance.IsBestScore = levelManager.GetCurrentLevel().score.isBestScore;

            BaseWorld<InkMonkeyLevelScoreData> world = levelManager.GetCurrentWorld ();
            // The world total goes to a leaderboard named by index, so world 2 reports to
            // "ranking_set2". The full version only.
            int score = levelManager.GetTotalScoreAtWorld (world.index);

            if (!Global.IS_FREE_VERSION) {
                SocialHelper.Get().ReportScore(score, "ranking_set" + world.index, null);
            }
		}

        // Ends the timed event from SetupLevel whether or not the level completed, with the same
        // argument set.
        Flurry.EndLogEventTimedWithArguments(
            string.Format("Fase {0},{1}", levelManager.GetCurrentLevel().worldIndex + 1, levelManager.GetCurrentLevel().index + 1),
            new string[] {
                "Plays", levelManager.GetCurrentLevel().score.amountRestartLevel.ToString(),
                "Stars", levelManager.GetCurrentLevel().score.GetAmountBestCapturedStars().ToString(),
                "BestPath", levelManager.GetCurrentLevel().score.badge.ToString(),
                "Tail Length", MonkeysManager.Instance.GetTotalTailsLength().ToString(),
                "Moves", MovementCounter.Instance.Count.ToString(),
                "Completed", levelManager.GetCurrentLevel().completed.ToString()
            });


		// Restarting by name ensures only one score-screen sequence runs.
		StopCoroutine("ShowScoreScreen");
		StartCoroutine("ShowScoreScreen");
	}

    public bool HasNextLevel()
    {
        return levelManager.HasNextLevel();
    }

    /// <summary>
    /// Shows the score screen after 0.4 s. After another 0.2 s it disables the monkeys and destroys
    /// the items, and after 0.2 s more it frees unused assets and runs a garbage collection.
    /// </summary>
    IEnumerator ShowScoreScreen()
    {
		yield return new WaitForSeconds(0.4f);
		
		ScreensManager.Instance.ShowScreen(ScreenType.ScoreScreen);
		
		yield return new WaitForSeconds(0.2f);
		
		MonkeysManager.Instance.DisableMonkeys();
		ItemsManager.Instance.DestroyItems();

        yield return new WaitForSeconds(0.2f);

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
