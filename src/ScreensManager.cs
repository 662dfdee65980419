/*
 * Holds one active overlay screen (pause, score or help) under Container. It loads each screen's
 * prefab by type, runs its transitions in and out, and tracks which kind is shown in public flags.
 * Showing any screen other than the score screen pauses time and halves the main track volume;
 * hiding restores both. Every frame it opens or closes the pause screen on Escape and switches the
 * HUD pause button between pause and resume sprites.
 */
using UnityEngine;
using UnityObject = UnityEngine.Object;

public class ScreensManager : MonoBehaviour {

    public bool DEBUG = false;
    private static ScreensManager _instance = null;
    public static ScreensManager Instance { get { return _instance; } }

    public Transform Container;
    public bool helpIsActive = false;
    public bool helpPopupIsActive = false;
    public bool pauseIsActive = false;
    public bool scoreIsActive = false;

    private AbstractScreen _activeScreen;
    /// <summary>
    /// Prefab names are indexed by the integer value of ScreenType, so their order must match the
    /// enum's order.
    /// </summary>
    private string[] _screenTypes = { "PauseScreen", "ScoreScreen", "HelpScreen" };
 
	void OnDestroy()
	{
        _activeScreen = null;
	}

	void Awake()
    {
        _instance = this;
	}

    /// <summary>
    /// Pressing the same type again hides it; a different type replaces the active screen, and with
    /// none active it simply opens.
    /// </summary>
    public void ToggleScreen(ScreenType screenType)
    {
        if(_activeScreen != null)
        {
            if(_activeScreen.Type == screenType)
            {
                HideActiveScreen();
            }
            else
            {
                ShowScreen(screenType);
            }
        }
        else
        {
            ShowScreen(screenType);
        }
        
    }

    public void ShowScreen(ScreenType screenType)
    {
        ChangeScreen(screenType);

        // The score screen runs on game time, resumed if another screen had paused it; other
        // screens pause time and lower the main track to half volume.
        if (screenType != ScreenType.ScoreScreen)
        {
            TimeManager.Pause(0);
            Global.SoundTrackAudioManager.FadeVolume("MainSoundTrack", GamePlayController.Instance.MainTrackVolume * 0.5f, .05f, false);
        }
        else
            TimeManager.Play(0, 1);
    }

    public void HideActiveScreen()
    {
        // Restores time and full main-track volume and resets the pause button sprite when leaving
        // the pause screen. _activeScreen is cleared at once while the screen is still animating
        // out.
        if(_activeScreen != null)
        {
            TimeManager.Play(0, 1);
            Global.SoundTrackAudioManager.FadeVolume("MainSoundTrack", GamePlayController.Instance.MainTrackVolume, .05f, false);

            if (_activeScreen.Type == ScreenType.PauseScreen)
                HudManager.Instance.PauseBtn.GetComponent<PauseButton>().SetSprite("pauseButton");

            DeactiveScreen(_activeScreen);
            _activeScreen = null;
        }    
    }

    void DeactiveScreen(AbstractScreen screen)
    {
        if (screen && screen.gameObject)
        {
            // The flags are cleared and the object destroyed only when the transition-out callback
            // fires.
            screen.TransitionOut(() =>
            {
                if (screen.Type == ScreenType.HelpScreen)
                {
                    helpIsActive = false;
                }
                if (screen.Type == ScreenType.PauseScreen)
                {
                    pauseIsActive = false;
                }
                if(screen.Type == ScreenType.ScoreScreen)
                {
                    scoreIsActive = false;
                }

                UnityObject.Destroy(screen.gameObject);
            });
        }
    }

    public AbstractScreen GetScreenByType(ScreenType screenType)
    {
        // Reuses the active screen when it already has this type. Otherwise it instantiates
        // Prefabs/Screens/<name> from Resources at the Container's origin.
        if (_activeScreen && _activeScreen.Type == screenType)
        {
            return _activeScreen;
        }

        GameObject container = Instantiate(Resources.Load("Prefabs/Screens/" + _screenTypes[(int)screenType], typeof(GameObject))) as GameObject;
        container.transform.parent = this.Container;
        container.transform.localPosition = Vector3.zero;
        
        return container.GetComponent<AbstractScreen>();
    }

    private void ChangeScreen(ScreenType screenType)
    {
        // The flags switch immediately, before any transition finishes.
        helpIsActive = screenType == ScreenType.HelpScreen;
        pauseIsActive = screenType == ScreenType.PauseScreen;
        scoreIsActive = screenType == ScreenType.ScoreScreen;

        if (_activeScreen != null)
        {
            // The new screen is loaded and shown only after the current one's transition-out
            // completes.
            _activeScreen.TransitionOut(delegate ()
            {
                DeactiveScreen(_activeScreen);

                AbstractScreen screen = GetScreenByType(screenType);
                screen.TransitionIn();
                _activeScreen = screen;
            });
        }
        else
        {
            AbstractScreen screen = GetScreenByType(screenType);
            screen.TransitionIn();
            _activeScreen = screen;
        }
    }

    public void DisableScreenButtons(ScreenType type)
    {
        // Acts only when the active screen has the given type.
        if(_activeScreen.Type == type)
        {
            _activeScreen.DisableButtons();
        }
    }

    public void EnableScreenButtons(ScreenType type)
    {
        if(_activeScreen.Type == type)
        {
            _activeScreen.EnableButtons();
        }
    }

    void Update()
    {
        // While the score screen or a help popup is up, Escape is ignored and the pause button
        // sprite is left as it is.
        if (scoreIsActive || helpPopupIsActive) return;

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (_activeScreen != null)
            {
                HideActiveScreen();
            }
            else
            {
                ShowScreen(ScreenType.PauseScreen);
            }
        }
        
        if(TimeManager.IsPaused || TimeManager.WillPause)
            HudManager.Instance.PauseBtn.GetComponent<PauseButton>().SetSprite("resumeButton");
        else 
            HudManager.Instance.PauseBtn.GetComponent<PauseButton>().SetSprite("pauseButton");
    }
}
