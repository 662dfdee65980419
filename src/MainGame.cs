/*
 * Root state machine and startup for the game. Awake registers the singleton and root machine,
 * writes version, device and store settings into Global, and starts the Flurry session. Start
 * installs the level files and creates the level manager from the full or free counts. It then
 * initializes preferences, audio and touch, hooks the state change callbacks and enters the first
 * state. Audio managers are registered before that first state, whose Init uses them.
 */
using System.IO;
using System;
using UnityEngine;

public class MainGame : FMSMachine.FMS
{

	public bool ForceLowPerformanceInEditor;
    public StoreType store = StoreType.NotSetted;
    public string initialState;
	public bool loadLevelFromInternet;
    public bool forceHandHeld;
    public bool isFreeVersion;
    public bool alwaysShowIntro;

    /// <summary>
    /// These full version counts apply when isFreeVersion is false; the free pair below applies
    /// otherwise.
    /// </summary>
    public int fullVersionAmountWorlds = 4;
    public int fullVersionAmountLevels = 24;

    public int freeVersionAmountWorlds = 2;
    public int freeVersionAmountLevels = 12;

    public string fullItunesGameURL = string.Empty;
    public string fullGooglePlayGameURL = string.Empty;
    public string fullBlackBerryWorldGameURL = string.Empty;
    public string fullAmazonStoreGameURL = string.Empty;

    public static MainGame instance;

    private LevelManager<InkMonkeyLevelScoreData> levelManager;

    #region IGame Members

    public static new MainGame GetInstance()
    {
        return instance;
    }
    #endregion

    void Awake() {
        instance = this;
        Global.RootFMS = this;

        Global.IS_FREE_VERSION = isFreeVersion;
        Global.ALWAYS_SHOW_INTRO = alwaysShowIntro;
        Global.IS_TABLET = false;
        Global.IS_IPHONE = false;

        // Any store other than AmazonStore or GooglePlay, NotSetted included, is replaced by
        // GooglePlay.
        if (store == StoreType.NotSetted || (store != StoreType.AmazonStore && store != StoreType.GooglePlay)) {
            Debug.LogError("YOU MUST SET A STORE CORRECTLY! Forcing to Google Play Store");
            store = StoreType.GooglePlay;
        } else {
            Debug.Log("Store: " + store.ToString());
        }

		// Width over height: a 768 by 1024 screen gives exactly 0.75 and counts as a tablet.
		// InstallLevels reads this value later, in Start.
		Global.IS_TABLET = ((float) Screen.width / Screen.height) >= 0.75f;

        // Store url for install
        Global.FULL_GOOGLE_PLAY_GAME_URL = fullGooglePlayGameURL;
        Global.FULL_AMAZON_STORE_GAME_URL = fullAmazonStoreGameURL;

        // The inspector value is overwritten here, so the game always starts in AndroidIntroState.
        initialState = "AndroidIntroState";

        // Flurry init
        string key = string.Empty;
        if (Global.IS_FREE_VERSION) {
            // The key depends on both version and store, which gives four combinations.
            key = store == StoreType.GooglePlay ? "FLURRY_KEY_FREE_GOOGLE_PLAY" : "FLURRY_KEY_FREE_AMAZON";
        } else {
            key = store == StoreType.GooglePlay ? "FLURRY_KEY_FULL_GOOGLE_PLAY" : "FLURRY_KEY_FULL_AMAZON";
        }
        Flurry.StartSession(key);
        Global.STORE = store;
    }
   
	void Start () {

        if (!isFreeVersion) {
            InstallLevels(fullVersionAmountWorlds);
            levelManager = LevelManager<InkMonkeyLevelScoreData>.Create(fullVersionAmountWorlds, fullVersionAmountLevels);
        } else {
            InstallLevels(freeVersionAmountWorlds);
            levelManager = LevelManager<InkMonkeyLevelScoreData>.Create(freeVersionAmountWorlds, freeVersionAmountLevels);
        }

        levelManager.Init();

        BasePlayerPreference<JaltaNiaPreference>.Init();

        // Audio install
        AudioManager[] audioManagers = gameObject.GetComponents<AudioManager>();
        // Each manager is initialized and then stored in Global by its type; a manager of any
        // other type is initialized but not stored.
        foreach(AudioManager am in audioManagers) {
            am.Init();
            
            if(am.type == AudioManagerType.SoundTrack) {
                Global.SoundTrackAudioManager = am;
            } else if(am.type == AudioManagerType.SoundFx) {
                Global.SoundFxAudioManager = am;
            }
        }

        TouchManager.Init();
        // Before each change, touch input is paused and time scale is reset to 1, so time runs
        // normally in the next state. Reloaded states log no screen event.
        OnBeforeChange = delegate(FMSMachine.FMSState state) {
            TouchManager.Pause();
            Time.timeScale = 1f;
            if(state != null && !state.IsReloaded) {
                Flurry.LogEvent("Tela: " + state.name.Replace("(Clone)", string.Empty));
            }
        };
        // Touch input resumes only after the change has completed.
        OnAfterChange = delegate(FMSMachine.FMSState state) {
            TouchManager.Resume();
        };
        Physics.IgnoreLayerCollision(Global.PROJECTILES_LAYER, Global.TAILS_COLLIDERS_LAYER);
		// Runs last, after audio, preferences and touch are ready.
		Init(initialState);
	}

    private void InstallLevels(int worldsCount) {

        // The level manager file is copied only when its folder is missing from persistent data,
        // while world level folders are installed on every call.
        if(!Directory.Exists(CoreLevelDef.PERSISTENT_DATA_FOLDER + "/LevelManager")) {
            string file = string.Format("Install/" + ((isFreeVersion) ? "Free" : "Full")) + "/LevelManager/LevelManager";
            InstallManager.InstallFileFromResource(file, "/LevelManager", ".xml");
        }

        for (int i = 0; i < worldsCount; i++) {
            // {1} takes the version and {0} the device type, so a full tablet build installs world
            // 0 from "Install/Full/Tablet/Levels/0".
            InstallManager.InstallFolderFromResource(string.Format("Install/{1}/{0}/Levels/" + i, (Global.IS_TABLET) ? "Tablet" : "Handheld", (isFreeVersion) ? "Free" : "Full"), "/Levels/" + i, ".xml");
        }
    }
}
