/*
 * Shows the end-of-level results. On entry it reads the fraction of fruit collected. Below the
 * first star it reports failure at once; otherwise, after a short delay, it starts a timed
 * count-up. NutProcessor runs on a repeating invoke and advances _countedPercent, which drives the
 * ink bar and the basket offset. It also calls CheckStarsPercent, which awards stars, monkey
 * sprites and status text as thresholds pass, while UpdateScoreField eases the shown score upward.
 * When the count passes the collected fraction, or SkipAnimations jumps there, the high score,
 * best path and unlock badges are tweened in. _reachedThreshold is the state these steps share:
 * OnTransitionIn resets it before counting, and OnTransitionOut cancels every pending invoke and
 * coroutine.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using ActionIcon;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using System.Text.RegularExpressions;

public class ScoreScreen : AbstractScreen {

    /// <summary>
    /// The integer values index both MonkeysStatsNames and BgColors, so all three must keep the
    /// same order and hold six entries.
    /// </summary>
    private enum MonkeysStat { LooseVinci = 0, Loose = 1, Waiting = 2, Win1 = 3, Win2 = 4, Win3 = 5 };

    /// <summary>
    /// Atlas sprite names that ChangeMonkeySprite looks up by (int)MonkeysStat.
    /// </summary>
    public string[] MonkeysStatsNames = new string[]{
        "MonkeysLooseVinci",
        "MonkeysLoose",
        "MonkeysWaiting",
        "MonkeysWin1",
        "MonkeysWin2",
        "MonkeysWin3"
    };

    /// <summary>
    /// Background tint that ChangeMonkeySprite tweens in for each MonkeysStat. The first two
    /// entries are equal, so both failure states share one colour.
    /// </summary>
    public Color[] BgColors = new Color[]{      
        Tools.Int2FloatColor(181, 120, 255, 255),
        Tools.Int2FloatColor(181, 120, 255, 255),
        Tools.Int2FloatColor(105, 212, 230, 255),
        Tools.Int2FloatColor(146, 217, 66, 255),
        Tools.Int2FloatColor(255, 201, 86, 255),
        Tools.Int2FloatColor(245, 78, 73, 255)
    };

    /// <summary>
    /// OnAwake wires HandleButtonOnTouch to every button except the one with id "Next", which
    /// SetupNextLevelButton handles. NotifyLevelFailed hides the ones with ids "Facebook" and
    /// "Twitter".
    /// </summary>
    public BaseButton[] buttons;

    /// <summary>
    /// The star nuts start at scale zero in OnAwake and only become visible when AddStarNut tweens
    /// them up.
    /// </summary>
    public GameObject starNut1;
    public GameObject starNut2;
    public GameObject starNut3;
    public GameObject bestPathBadge;
    public GameObject highScoreBadge;
    public GameObject NewWorldUnlockedBadgePrefab;
    public GameObject NewLevelUnlockedBadgePrefab;
    /// <summary>
    /// Shown in place of the Next button while the next level or world cannot be entered, and
    /// hidden when Next is usable.
    /// </summary>
    public GameObject NextLevelLockedButton;
    public GameObject ButtonsContainer;
    public NutGenerator Generator;
    public exSpriteFont ScoreField;
    public exSpriteFont LastScoreField;
    public exSpriteFont LevelStatusField;
    public exSpriteFont necesssaryItemsField;
    public exSpriteFont instructionsField;
    public exSprite missingItemSprite;
    public exAtlas MonkeysAtlas;
    public exSprite MonkeysSprite;
    public exSprite basketNuts;
    public exSprite Bg;
    public PercentBar InkBar;
    public ParticleEmitter Emmiter;
    public GameObject TL;
    /// <summary>
    /// Amount added to _countedPercent on each NutProcessor tick. OnAwake forces it back to 0.01
    /// whatever the inspector holds.
    /// </summary>
    public float PercentIncrement = 0.01f;
    /// <summary>
    /// Seconds between NutProcessor ticks, recomputed in OnAwake from BPM and Compass.
    /// </summary>
    public float nutProcessorUpdateStep = 0.05f;
    /// <summary>
    /// BPM and Compass set all timing here: the beat length, the count-up duration, and how early
    /// stars fire so they land on the beat.
    /// </summary>
    public float BPM = 135f;
    public float Compass = 4f;
    public GUIText DebugLengthField;
    public GUIText DebugSpeedField;
    public GUIText DebugMovementsField;
    public GUIText DebugBestPathField;
    public GUIText DebugWorldField;
    public GUIText DebugLevelField;

    /// <summary>
    /// Star thresholds are fractions of the fruit collected: one third, two thirds and all of it.
    /// </summary>
    private float _firstStarPercent = 0.3333333f;
    private float _secondStarPercent = 0.6666666f;
    private float _thirdStarPercent = 1f;
    /// <summary>
    /// Changes only the status text to "ALMOST THERE!"; it awards no star.
    /// </summary>
    private float _almostThirdStarPercent = 0.83f;
    /// <summary>
    /// Compared against progress through the count (counted over collected), not against the
    /// collected fraction itself.
    /// </summary>
    private float _generatorStopProgress = 0.86f;
    private float _beatsPerSecond;
    private float _beatLength;
    private float _countUpTime;
    private float _percentPerBeat;
    /// <summary>
    /// Highest threshold CheckStarsPercent has reached. NaN means none yet; because NaN never
    /// equals anything, the first check always runs its effects and the "== 0f" tests are false. 0
    /// means below the first star.
    /// </summary>
    private float _reachedThreshold = float.NaN;
    private float _countedPercent;
    private float _or;
    private bool _generatorStopped;
    private float _shownScore;
    private int _ls;
    private float _collectedPercent;
    private string _activeLoop = "NONE";
    private GameObject _newWorldBadge;
    private GameObject _newLevelBadge;
    /// <summary>
    /// Local positions under this screen. _middleBadgePos is used when only one of the world and
    /// level badges appears.
    /// </summary>
    private Vector3 _newWorldBadgePos = new Vector3(134f, -147f, -12f);
    private Vector3 _newLevelBadgePos = new Vector3(134f, -75f, -12f);
    private Vector3 _middleBadgePos = new Vector3(134f, -103f, -12f);
    /// <summary>
    /// Applied once to ButtonsContainer in each branch of SetupNextLevelButton that hides Next,
    /// shifting the remaining row.
    /// </summary>
    private Vector3 _lockedButtonsOffset = new Vector3(-16f, 0f, 0f);
    private string _levelName;
    /// <summary>
    /// Basket y offset reached when _countedPercent is 1; NutProcessor and SkipAnimations scale it
    /// by the counted fraction.
    /// </summary>
    private float _basketFullOffset = 60f;
    private LevelManager<InkMonkeyLevelScoreData> _levelManager;
    private Vector2 _basketOffset = Vector2.zero;

    // Use this for initialization
    protected override void OnAwake() {

        Vector3 p = AlignmentManager.TL;
        p.z = -10f;
        TL.transform.position = p;

        // Stars and badges start at zero scale so they stay invisible until their tweens grow
        // them.
        starNut1.transform.localScale = highScoreBadge.transform.localScale = bestPathBadge.transform.localScale = starNut3.transform.localScale = starNut2.transform.localScale = Vector3.zero;

        // Must be fetched before the button loop, because SetupNextLevelButton reads the next
        // level and world from it.
        _levelManager = LevelManager<InkMonkeyLevelScoreData>.Get();

        // With the default argument, any oscillator on an object named "Button-Next" keeps
        // running.
        if (Global.LOW_PERFORMANCE) {
            StopOscillators();
        }
        foreach (BaseButton button in buttons) {
            if (button.id == "Next") {

                SetupNextLevelButton(button);

            } else {
                button.OnTouch += new TouchableHandle(HandleButtonOnTouch);
            }
        }
        // Forced here so the number of ticks per star does not depend on the inspector value.
        PercentIncrement = 0.01f;
        InkBar.LerpFactor = 0.2f;
        // The timing values come from the music tempo. At 135 BPM and a Compass of 4,
        // _beatsPerSecond = 2.25, _beatLength = 0.5625, _countUpTime = 5 / 2.25 ≈ 2.22 s and
        // _percentPerBeat ≈ 0.0833.
        _beatsPerSecond = BPM / 60f;
        _beatLength = _beatsPerSecond / Compass;
        _countUpTime = (Compass + 1f) / _beatsPerSecond;
        _percentPerBeat = 0.333333f / Compass;
        // This spreads the count-up over about _countUpTime seconds. At 135 BPM the step is about
        // 0.067 s, so roughly 33 ticks pass per _countUpTime window.
        nutProcessorUpdateStep = _countUpTime / 33.33333f;

        // Type is set before base.OnAwake runs.
        Type = ScreenType.ScoreScreen;

        base.OnAwake();
    }

    /// <summary>
    /// Sets the Next button to one of two states. If the next level or world is open, the button is
    /// enabled. If not, it is hidden, the row is shifted by _lockedButtonsOffset, and the count of missing
    /// items is shown.
    /// </summary>
    private void SetupNextLevelButton(BaseButton button) {

        // there is next level available?
        if (_levelManager.HasNextLevel()) {

            // if next level is locked...
            if (_levelManager.GetNextLevel().locked) {
                // The row is shifted before Next is hidden, so the locked button takes its place.
                ButtonsContainer.transform.Translate(_lockedButtonsOffset);
                int starsNeeded = _levelManager.GetNextLevel().amountStarsNecessary;
                int starsCaptured = _levelManager.GetAmountStarsCaptured();

                // The count is padded to two digits: 3 becomes "03" and 12 stays "12".
                int starsMissing = starsNeeded - starsCaptured;
                necesssaryItemsField.text = starsMissing < 10 ? "0" + starsMissing.ToString() : starsMissing.ToString();
                necesssaryItemsField.Commit();

                button.gameObject.SetActive(false);
            } else {
                NextLevelLockedButton.gameObject.SetActive(false);
                button.OnTouch += new TouchableHandle(HandleButtonOnTouch);
                button.gameObject.SetActive(true);
            }
        } else {
            // check if we have another world unlocked
            if (_levelManager.HasNextWorld()) {
                if (_levelManager.GetNextWorld().locked) {
                    ButtonsContainer.transform.Translate(_lockedButtonsOffset);
                    int starsNeeded = _levelManager.GetNextWorld().amountStarsNecessary;
                    int starsCaptured = _levelManager.GetAmountStarsCaptured();
                    int starsMissing = starsNeeded - starsCaptured;

                    button.gameObject.SetActive(false);
                    // A bonus world whose star requirement is already met is gated by best-path
                    // badges instead, so the missing badge count and the best-path icon are shown.
                    if (starsMissing <= 0 && _levelManager.GetNextWorld().isBonus) {

                        int badgesNeeded = _levelManager.GetNextWorld().amountBadgeNecessary;
                        int badgesCaptured = _levelManager.GetAmountBadgeCaptured();
                        int badgesMissing = badgesNeeded - badgesCaptured;

                        necesssaryItemsField.text = badgesMissing < 10 ? "0" + badgesMissing.ToString() : badgesMissing.ToString();
                        instructionsField.text = System.Text.RegularExpressions.Regex.Unescape("best path\nneeded");
                        missingItemSprite.SetSprite(missingItemSprite.atlas, missingItemSprite.atlas.GetIndexByName("bestpath"), false);
                    } else {
                        necesssaryItemsField.text = starsMissing < 10 ? "0" + starsMissing.ToString() : starsMissing.ToString();
                        instructionsField.text = System.Text.RegularExpressions.Regex.Unescape("golden fruits\nneeded");
                        missingItemSprite.SetSprite(missingItemSprite.atlas, missingItemSprite.atlas.GetIndexByName("goldenfruit"), false);
                    }

                    missingItemSprite.Commit();
                    necesssaryItemsField.Commit();
                    instructionsField.Commit();

                } else {
                    NextLevelLockedButton.gameObject.SetActive(false);
                    button.OnTouch += new TouchableHandle(HandleButtonOnTouch);
                    button.gameObject.SetActive(true);
                }
            } else {
                // This branch is for the last world. Finishing the game needs three stars and one
                // best-path badge for every level of the full version; for example, 10 levels
                // times 5 worlds needs 150 stars and 50 badges.
                ButtonsContainer.transform.Translate(_lockedButtonsOffset);
                // end of game...
                int levels = MainGame.instance.fullVersionAmountLevels * MainGame.instance.fullVersionAmountWorlds;
                int starsNeeded = levels * 3;
                int starsCaptured = _levelManager.GetAmountStarsCaptured();
                int starsMissing = starsNeeded - starsCaptured;

                int badgesNeeded = levels;
                int badgesCaptured = _levelManager.GetAmountBadgeCaptured();
                int badgesMissing = badgesNeeded - badgesCaptured;


                // still missing stars to end the game?
                if (starsMissing > 0) {
                    necesssaryItemsField.text = starsMissing < 10 ? "0" + starsMissing.ToString() : starsMissing.ToString();
                    instructionsField.text = System.Text.RegularExpressions.Regex.Unescape("golden fruits\nneeded");
                    missingItemSprite.SetSprite(missingItemSprite.atlas, missingItemSprite.atlas.GetIndexByName("goldenfruit"), false);
                    button.gameObject.SetActive(false);

                    // still missing best paths to end the game?
                } else if (badgesMissing > 0) {
                    necesssaryItemsField.text = badgesMissing < 10 ? "0" + badgesMissing.ToString() : badgesMissing.ToString();
                    instructionsField.text = System.Text.RegularExpressions.Regex.Unescape("best path\nneeded");
                    missingItemSprite.SetSprite(missingItemSprite.atlas, missingItemSprite.atlas.GetIndexByName("bestpath"), false);
                    button.gameObject.SetActive(false);
                } else {
                    // Everything is captured, so Next stays usable even with no further level or
                    // world.
                    NextLevelLockedButton.gameObject.SetActive(false);
                    button.OnTouch += new TouchableHandle(HandleButtonOnTouch);
                    button.gameObject.SetActive(true);
                }

                missingItemSprite.Commit();
                necesssaryItemsField.Commit();
                instructionsField.Commit();
            }
        }
    }

    /// <summary>
    /// Dispatches on the touched button's id. HandleButtonOnTouch is wired to "Next" only when
    /// SetupNextLevelButton finds a level or world it can enter.
    /// </summary>
    void HandleButtonOnTouch(Touchable sender) {
        switch (sender.id) {
            case "Next":
                LevelsManager.Instance.SetupNextLevel();
                break;
            case "List":
                // Time is toggled back before the screen switches to the level selector.
                TimeManager.TogglePause(0f, 1f);
                Global.RootFMS.ChangeState("LevelSelectorState", "Loader", false);
                break;
            case "Restart":
                // Random.Range with int bounds excludes the upper bound, so this plays "Button1"
                // or "Button2".
                Global.SoundFxAudioManager.PlayOneShotAudio("Button" + UnityEngine.Random.Range(1, 3).ToString(), Vector3.zero, 1f, false, 1f);
                // Time resumes before the restart, and the pause button sprite is reset to its
                // pause state.
                TimeManager.Play(0f, 1f);
                HudManager.Instance.PauseBtn.GetComponent<PauseButton>().SetSprite("pauseButton");
                LevelsManager.Instance.RestartLevel();
                break;
            case "Skip":
                SkipAnimations();
                break;
            case "Twitter":
                // The "##,#" format with en-US culture groups thousands with commas, so 12345
                // becomes "12,345".
                Twitter.Share("http://www.fruitsntails.example", "fruitsntails", "I just made " + ScoreManager.Instance.GetScore().ToString("##,#", CultureInfo.GetCultureInfoByIetfLanguageTag("en-US")) + " points on " + _levelName.ToLower() + "! Can you beat my score? #fruitsntails", "en");
                break;
            case "Facebook":
                Facebook.Share("http://www.fruitsntails.example", "http://www.fruitsntails.example/fruitsntailslogo.jpg", "Fruits'n Tails", "A innovative action puzzle game by Lanledor", "I just made " + ScoreManager.Instance.GetScore().ToString("##,#", CultureInfo.GetCultureInfoByIetfLanguageTag("en-US")) + " points on " + _levelName.ToLower() + "! Can you beat my score?", "http://www.fruitsntails.example");
                break;
        }
    }

    /// <summary>
    /// Jumps straight to the final state of the count-up. It returns early once _countedPercent has
    /// reached _collectedPercent, so repeated skips and skips after the count has finished do nothing.
    /// </summary>
    public void SkipAnimations() {

        if (_countedPercent >= _collectedPercent) {
            return;
        }
        // The pending invokes and the coroutine are cancelled before _countedPercent is set, so no
        // late tick can run the star effects a second time.
        CancelInvoke("StartCounting");
        CancelInvoke("NutProcessor");
        CancelInvoke("NotifyLevelFailed");
        StopCoroutine("UpdateScoreField");
        _countedPercent = _collectedPercent;

        // The bar jumps straight to the collected fraction instead of being driven tick by tick.
        InkBar.SkipTo(_collectedPercent);
        // The basket is placed at its final offset, for example 0.7 × 60 = 42.
        _basketOffset.y = _countedPercent * _basketFullOffset;
        basketNuts.offset = _basketOffset;

        // Every score step clip is stopped, because it is not known which intro or loop is playing
        // at the moment of the skip.
        Global.SoundFxAudioManager.StopAudio("ScoreStep1");
        Global.SoundFxAudioManager.StopAudio("ScoreStep1Loop");
        Global.SoundFxAudioManager.StopAudio("ScoreStep2");
        Global.SoundFxAudioManager.StopAudio("ScoreStep2Loop");
        Global.SoundFxAudioManager.StopAudio("ScoreStep3");

        Generator.StopGenerator(true);

        // Unlike the else-if chain in CheckStarsPercent, these checks add up and use the exact
        // thresholds without any early beat margin. A fraction of 0.7 adds stars 1 and 2 and ends
        // on "AWESOME!" with Win2; 0.9 ends on "ALMOST THERE!".
        if (_countedPercent >= _firstStarPercent) {
            ChangeStatusField("KEEP'EM COMING!", Vector2.zero);
            AddStarNut(starNut1);
            ChangeMonkeySprite(MonkeysStat.Win1);
        }
        if (_countedPercent >= _secondStarPercent) {
            if (_countedPercent >= _almostThirdStarPercent) {
                ChangeStatusField("ALMOST THERE!", Vector2.zero);
            } else {
                ChangeStatusField("AWESOME!", Vector2.zero);
            }
            AddStarNut(starNut2);
            ChangeMonkeySprite(MonkeysStat.Win2);
        }
        if (_countedPercent >= _thirdStarPercent) {
            ChangeStatusField("CONGRATULATIONS!", new Vector2(1.3f, 1.3f));
            AddStarNut(starNut3);
            ChangeMonkeySprite(MonkeysStat.Win3);
        }

        _shownScore = ScoreManager.Instance.GetScore();
        ScoreField.text = Mathf.RoundToInt(_shownScore).ToString("##,#", CultureInfo.GetCultureInfoByIetfLanguageTag("en-US"));
        StopOscillators();
        // The badges are passed true so they appear at once instead of after the beat delay.
        CheckHighScore(true);
        CheckBestPath(true);
        CheckUnlockedWorld(true);
        CheckUnlockedLevel(true);
        // The soundtrack, faded to silence when the screen opened, is brought back to the gameplay
        // volume.
        Global.SoundTrackAudioManager.FadeVolume("MainSoundTrack", GamePlayController.Instance.MainTrackVolume, .03f, false);

    }

    /// <summary>
    /// The level and world indices are zero-based, so world index 1 and level index 0 give
    /// "Chapter: 2 - Level: 1".
    /// </summary>
    protected override void OnTransitionIn() {
        ShowDebugData();
        int levelNumber = LevelManager<InkMonkeyLevelScoreData>.Get().GetCurrentLevel().index + 1;
        int worldNumber = LevelManager<InkMonkeyLevelScoreData>.Get().GetCurrentLevel().worldIndex + 1;
        _levelName = levelNumber.ToString();
        _levelName = "Chapter: " + worldNumber.ToString() + " - Level: " + _levelName;
        HudManager.Instance.Hide();

        _generatorStopped = false;
        _basketOffset = Vector2.zero;
        basketNuts.offset = _basketOffset;
        // "##,#" prints 0 as an empty string, so a zero high score is written out as "0".
        LastScoreField.text = _levelName + " - HIGH SCORE: " + (ScoreManager.Instance.LastScore == 0 ? "0" : ScoreManager.Instance.LastScore.ToString("##,#", CultureInfo.GetCultureInfoByIetfLanguageTag("en-US")));
        ScoreField.text = string.Empty;
        LevelStatusField.text = string.Empty;
        // Reset before each showing so a loop name from the last run is not faded later.
        _activeLoop = string.Empty;
        _reachedThreshold = float.NaN;
        _countedPercent = 0f;
        _shownScore = 0f;
        // Fraction of fruit collected this level; all star logic compares against it.
        _collectedPercent = ItemsManager.Instance.GetPercentCollectedRightPerLevel();
        InkBar.ResetBar();
        // The soundtrack is silenced while the score music plays; each ending path fades it back.
        Global.SoundTrackAudioManager.FadeVolume("MainSoundTrack", 0f, 0.06f, false);
        // Below the first star the counting is skipped entirely. The final score is shown and the
        // failure is signalled at once; _reachedThreshold is 0 when some fruit was collected, which
        // picks the partial-progress failure text, and stays NaN when none was.
        if (_collectedPercent < _firstStarPercent) {
            // "##,0" keeps a final 0 digit, so a zero score shows "0" instead of nothing.
            ScoreField.text = ScoreManager.Instance.GetScore().ToString("##,0", CultureInfo.GetCultureInfoByIetfLanguageTag("en-US"));
            if (_collectedPercent > 0f) {
                _reachedThreshold = 0f;
            }
            NotifyLevelFailed();
            // Passing true stops every oscillator, including the Next button's.
            StopOscillators(true);
        } else {
            ChangeMonkeySprite(MonkeysStat.Waiting);
            // The count starts 0.3 s later; SkipAnimations and OnTransitionOut cancel this invoke
            // if it is still pending.
            base.Invoke("StartCounting", 0.3f);
        }
        LastScoreField.Commit();
        ScoreField.Commit();
        base.OnTransitionIn();
        // Both the transition-in call and its completion run at once, with no wait for an
        // animation.
        base.OnTransitionInComplete();
    }

    /// <summary>
    /// Each debug field is optional; a field left unassigned in the inspector tests false and is
    /// skipped.
    /// </summary>
    private void ShowDebugData() {

        if (DebugLengthField) {
            DebugLengthField.text = "Length: " + MonkeysManager.Instance.GetTotalTailsLength();
        }
        if (DebugSpeedField) {
            DebugSpeedField.text = "Speed: " + MonkeysManager.Instance.GetTotalTailsAverageSpeed();
        }
        if (DebugMovementsField) {
            DebugMovementsField.text = "Movements: " + MovementCounter.Instance.Count;
        }
        if (DebugBestPathField) {
            DebugBestPathField.text = "BestPath?: " + ScoreManager.Instance.DidBestPath;
        }
        if (DebugWorldField) {
            DebugWorldField.text = "NewWorldUnlocked?: " + LevelsManager.Instance.HasWorldUnlocked;
        }
        if (DebugLevelField) {
            DebugLevelField.text = "NewLevelUnlocked?: " + LevelsManager.Instance.HasLevelUnlocked;
        }
    }

    /// <summary>
    /// The coroutine, the bar update, the repeating NutProcessor (first tick at time 0) and the
    /// generator start together. SkipAnimations, NutProcessor and OnTransitionOut are the places
    /// that stop them.
    /// </summary>
    private void StartCounting() {
        StartCoroutine("UpdateScoreField");
        InkBar.StartBarUpdate(true);
        InvokeRepeating("NutProcessor", 0, nutProcessorUpdateStep);
        Generator.StartGenerator();

        // Random.Range(1, 3) yields 1 or 2, so each text has an even chance.
        if (UnityEngine.Random.Range(1, 3) == 1) {
            ChangeStatusField("OK, LET'S SEE", Vector2.zero);
        } else {
            ChangeStatusField("SO, DO WE HAVE FRUITS?", Vector2.zero);
        }

        // This check always passes when reached, because OnTransitionIn only schedules
        // StartCounting when _collectedPercent is at least _firstStarPercent. The loop is started
        // delayed by the length of the intro clip so it follows straight after.
        if (_collectedPercent >= _firstStarPercent) {
            Global.SoundFxAudioManager.PlayAudio("ScoreStep1", false, 1f, 0f);
            Global.SoundFxAudioManager.PlayAudio("ScoreStep1Loop", true, 1f, Global.SoundFxAudioManager.GetAudioItemByName("ScoreStep1").clip.length);
            _activeLoop = "ScoreStep1Loop";
        }

    }

    /// <summary>
    /// Stops every sound, tween driver, invoke and coroutine this screen may have started before
    /// handing control back.
    /// </summary>
    protected override void OnTransitionOut(Action OnTransitionOutComplete) {
        HudManager.Instance.Show();
        MonkeysManager.Instance.ChangeMonkeysMotionState("MONKEY-STOPPED");
        Global.SoundFxAudioManager.StopAllSounds();
        Generator.StopGenerator(true);
        InkBar.StopBarUpdate();
        CancelInvoke("StartCounting");
        CancelInvoke("NutProcessor");
        CancelInvoke("NotifyLevelFailed");
        StopCoroutine("UpdateScoreField");
        StopCoroutine("UpdateGameOverScoreField");
        // Null is passed to the base, and the caller's callback is invoked here after
        // base.OnTransitionOutComplete.
        base.OnTransitionOut(null);
        base.OnTransitionOutComplete();
        OnTransitionOutComplete();
    }

    /// <summary>
    /// Called repeatedly at nutProcessorUpdateStep while counting. Each tick raises _countedPercent
    /// by PercentIncrement toward _collectedPercent, and the counting ends on the first tick where
    /// _countedPercent passes _collectedPercent. At 0.01 per tick, a _collectedPercent of 0.7 takes
    /// about 71 ticks.
    /// </summary>
    private void NutProcessor() {
        // Stars are checked before the end test, so the final tick still awards any star its value
        // reached.
        CheckStarsPercent();

        // This uses a strict greater-than, so the tick that reaches _collectedPercent exactly still
        // draws the bar and stars before the counting stops.
        if (_countedPercent > _collectedPercent) {
            StopCoroutine("UpdateScoreField");
            CancelInvoke("NutProcessor");
            // _reachedThreshold holds the threshold that CheckStarsPercent last reached. A value of 0
            // means no star was won, so the level is shown as failed instead of badges.
            if (_reachedThreshold == 0f) {
                Invoke("NotifyLevelFailed", 1f);
            } else {
                // When all three stars were won (_reachedThreshold == 1), the badges appear after a
                // beat delay. Otherwise they appear at once, since no star fanfare needs to finish first.
                CheckHighScore(_reachedThreshold < 1f);
                CheckBestPath(_reachedThreshold < 1f);
                CheckUnlockedWorld(_reachedThreshold < 1f);
                CheckUnlockedLevel(_reachedThreshold < 1f);
            }
            // An empty name means no score loop was started, so there is nothing to fade.
            if (_activeLoop != string.Empty) {
                Global.SoundFxAudioManager.FadeVolume(_activeLoop, 0f, .005f, true);
            }

            StopOscillators();
            // The exact final score replaces the eased value from UpdateScoreField.
            _shownScore = ScoreManager.Instance.GetScore();
            ScoreField.text = Mathf.RoundToInt(_shownScore).ToString("##,#", CultureInfo.GetCultureInfoByIetfLanguageTag("en-US"));
            Global.SoundTrackAudioManager.FadeVolume("MainSoundTrack", GamePlayController.Instance.MainTrackVolume, .03f, false);
            return;
        }

        // progress is the fraction of the counting done so far, from 0 to 1. The nut generator is
        // stopped gently once when progress reaches _generatorStopProgress (0.86), so falling nuts
        // can land before the count ends; _generatorStopped keeps that from repeating.
        float progress = _countedPercent / _collectedPercent;
        if (progress >= _generatorStopProgress && !_generatorStopped) {
            _generatorStopped = true;
            Generator.StopGenerator(false);
        }

        // The bar tracks progress mapped into the range 0 to _collectedPercent, while the basket
        // scrolls by _countedPercent times _basketFullOffset. For example, _countedPercent of 0.5
        // gives a y offset of 30.
        InkBar.Percent = Tools.GetFloatInRange(0f, _collectedPercent, progress);
        _basketOffset.y = _countedPercent * _basketFullOffset;
        basketNuts.offset = _basketOffset;
        // The increment comes last, so the first tick draws the bar and basket at zero.
        _countedPercent += PercentIncrement;
    }

    /// <summary>
    /// With the default false, any object named "Button-Next" keeps oscillating; true stops them
    /// all.
    /// </summary>
    private void StopOscillators(bool stopNextButton = false) {
        Oscillator[] components = transform.GetComponentsInChildren<Oscillator>();
        for (int i = 0; i < components.Length; i++) {
            if (stopNextButton) {
                components[i].StopOscillator();
            } else if (components[i].gameObject.name != "Button-Next") {
                components[i].StopOscillator();
            }
        }
    }

    /// <summary>
    /// Hides the share buttons and the ink bar and shows the losing monkey. The text depends on
    /// _reachedThreshold: 0 means some fruit was collected, and NaN means none.
    /// </summary>
    private void NotifyLevelFailed() {
        foreach (BaseButton button in buttons) {
            if (button.id == "Facebook" || button.id == "Twitter") {
                button.gameObject.SetActive(false);
            }
        }
        InkBar.gameObject.SetActive(false);
        ChangeMonkeySprite(MonkeysStat.LooseVinci);
        if (_reachedThreshold == 0f) {
            if (UnityEngine.Random.Range(1, 3) == 1) {
                ChangeStatusField("WELL ... IT'S A START", Vector2.zero);
            } else {
                ChangeStatusField("WE'LL NEED MORE FRUITS", Vector2.zero);
            }
        } else if (UnityEngine.Random.Range(1, 3) == 1) {
            ChangeStatusField("NO FRUITS FOR YOU", Vector2.zero);
        } else {
            ChangeStatusField("THAT'S ... EMPTY!", Vector2.zero);
        }
        InkBar.StopAnimations();
        StopOscillators();
        Global.SoundTrackAudioManager.FadeVolume("MainSoundTrack", GamePlayController.Instance.MainTrackVolume, .03f, false);
    }

    /// <summary>
    /// Each frame moves 70% of the gap toward the score times the bar fraction; with a target of
    /// 1000 from 0 the shown value goes 700, 910, 973. The coroutine runs until it is stopped by
    /// name.
    /// </summary>
    private IEnumerator UpdateScoreField() {
        while (true) {
            _shownScore = Mathf.Lerp(_shownScore, ScoreManager.Instance.GetScore() * InkBar.Percent, 0.7f);
            ScoreField.text = Mathf.RoundToInt(_shownScore).ToString("##,#", CultureInfo.GetCultureInfoByIetfLanguageTag("en-US"));
            yield return null;
        }
    }

    /// <summary>
    /// Any running tween on the field is killed so the new text restarts from 0.4 scale. A zero
    /// scale argument means the default scale of 1, with an elastic ease over 0.8 s.
    /// </summary>
    private void ChangeStatusField(string status, Vector2 fieldScale) {
        HOTween.Kill(LevelStatusField);
        LevelStatusField.scale = new Vector2(0.4f, 0.4f);
        LevelStatusField.text = status;
        TweenParms tp = new TweenParms().Prop("scale", fieldScale == Vector2.zero ? Vector2.one : fieldScale).Ease(EaseType.EaseOutElastic);
        HOTween.To(LevelStatusField, 0.8f, tp);
    }

    /// <summary>
    /// Kills the sprite and background tweens first, so a quick change of state cannot leave two
    /// tweens fighting over the same properties.
    /// </summary>
    private void ChangeMonkeySprite(MonkeysStat stat) {
        HOTween.Kill(MonkeysSprite);
        HOTween.Kill(Bg);
        MonkeysSprite.scale = new Vector2(0.4f, 0.4f);
        // Alpha starts at 0 so the new sprite fades in while it scales up.
        MonkeysSprite.color = new Color(255f, 255f, 255f, 0f);

        MonkeysSprite.SetSprite(MonkeysAtlas, MonkeysAtlas.GetIndexByName(MonkeysStatsNames[(int)stat]), false);
        MonkeysSprite.Commit();

        // TimeScaleIndependentUpdate lets these tweens advance even while the game's time scale is
        // paused.
        TweenParms tp = new TweenParms()
                            .Prop("scale", new Vector2(1f, 1f))
                            .Prop("color", new Color(255f, 255f, 255f, 1f))
                            .Ease(EaseType.EaseOutBack).
                            UpdateType(UpdateType.TimeScaleIndependentUpdate);

        HOTween.To(MonkeysSprite, 0.3f, tp);

        TweenParms btp = new TweenParms()
                            .Prop("color", BgColors[(int)stat])
                            .UpdateType(UpdateType.TimeScaleIndependentUpdate);

        HOTween.To(Bg, 1f, btp);
    }

    /// <summary>
    /// The thresholds are checked from the highest down, so a skipped tick still lands on the
    /// highest star reached. Each branch runs its effects only once, guarded by _reachedThreshold.
    /// The third star triggers _percentPerBeat early, and the second triggers a quarter of
    /// _percentPerBeat early, so each star lands on the music beat.
    /// </summary>
    private void CheckStarsPercent() {
        // At 135 BPM, _percentPerBeat is about 0.0833, so the third star fires at about 0.917 and
        // the second at about 0.667 − 0.021 ≈ 0.646. The "ALMOST THERE!" band covers 0.83 up to
        // 0.917.
        if (_countedPercent >= _thirdStarPercent - _percentPerBeat) {
            if (_reachedThreshold != _thirdStarPercent) {
                ChangeStatusField("CONGRATULATIONS!", new Vector2(1.3f, 1.3f));
                Emmiter.Emit(30);
                AddStarNut(starNut3);
                ChangeMonkeySprite(MonkeysStat.Win3);
                _reachedThreshold = _thirdStarPercent;
                // The second-star loop is stopped and the third-star clip plays with no loop after
                // it; _activeLoop still names ScoreStep2Loop for the final fade.
                Global.SoundFxAudioManager.StopAudio("ScoreStep2Loop");
                Global.SoundFxAudioManager.PlayAudio("ScoreStep3", false, 1f, 0f);
            }
        } else if (_countedPercent >= _almostThirdStarPercent) {
            if (_reachedThreshold != _almostThirdStarPercent) {
                ChangeStatusField("ALMOST THERE!", Vector2.zero);
                _reachedThreshold = _almostThirdStarPercent;
            }
        } else if (_countedPercent >= _secondStarPercent - _percentPerBeat * 0.25f) {
            if (_reachedThreshold != _secondStarPercent) {
                ChangeStatusField("AWESOME!", Vector2.zero);
                Emmiter.Emit(20);
                AddStarNut(starNut2);
                ChangeMonkeySprite(MonkeysStat.Win2);
                _reachedThreshold = _secondStarPercent;
                Global.SoundFxAudioManager.StopAudio("ScoreStep1Loop");
                Global.SoundFxAudioManager.PlayAudio("ScoreStep2", false, 1f, 0f);
                // The loop is delayed by the length of the ScoreStep2 clip, so it follows straight
                // after.
                Global.SoundFxAudioManager.PlayAudio("ScoreStep2Loop", true, 1f, Global.SoundFxAudioManager.GetAudioItemByName("ScoreStep2").clip.length);
                _activeLoop = "ScoreStep2Loop";
            }
        } else if (_countedPercent >= _firstStarPercent) {
            if (_reachedThreshold != _firstStarPercent) {
                Emmiter.Emit(10);
                ChangeStatusField("KEEP'EM COMMING!", Vector2.zero);
                AddStarNut(starNut1);
                ChangeMonkeySprite(MonkeysStat.Win1);
                _reachedThreshold = _firstStarPercent;
            }
        } else {
            // Below the first star, _reachedThreshold is set to 0, which NutProcessor and NotifyLevelFailed
            // read as no star won.
            _reachedThreshold = 0f;
        }
    }

    /// <summary>
    /// Each call instantiates a new badge and parents it to this screen. It starts inactive and
    /// only shows when OnBadgeMotionStart runs as its tween begins.
    /// </summary>
    private void CheckUnlockedWorld(bool noDelay = false) {
        if (LevelsManager.Instance.HasWorldUnlocked) {
            _newWorldBadge = (GameObject)Instantiate(NewWorldUnlockedBadgePrefab);
            _newWorldBadge.SetActive(false);
            _newWorldBadge.transform.parent = transform;
            // When both a world and a level are unlocked, each badge takes its own slot. When only
            // one is unlocked, it takes the middle position _middleBadgePos.
            _newWorldBadge.transform.localPosition = LevelsManager.Instance.HasLevelUnlocked ? _newWorldBadgePos : _middleBadgePos;
            _newWorldBadge.transform.localScale = new Vector3(3f, 3f, 3f);
            // The delay is 4.75 beat lengths, which at 135 BPM is 0.5625 × 4.75 ≈ 2.67 s, unless
            // noDelay is set.
            HOTween.To(_newWorldBadge.transform, 0.3f, new TweenParms().Delay(noDelay ? 0f : _beatLength * 4.75f).Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack).OnStart(OnBadgeMotionStart, _newWorldBadge));
        }
    }

    private void CheckUnlockedLevel(bool noDelay = false) {
        if (LevelsManager.Instance.HasLevelUnlocked) {
            _newLevelBadge = (GameObject)Instantiate(NewLevelUnlockedBadgePrefab);
            _newLevelBadge.SetActive(false);
            _newLevelBadge.transform.parent = transform;
            // The level badge mirrors the world badge: its own slot when both are unlocked, and
            // the middle position otherwise.
            _newLevelBadge.transform.localPosition = LevelsManager.Instance.HasWorldUnlocked ? _newLevelBadgePos : _middleBadgePos;
            _newLevelBadge.transform.localScale = new Vector3(3f, 3f, 3f);

            HOTween.To(_newLevelBadge.transform, 0.3f, new TweenParms().Delay(noDelay ? 0f : _beatLength * 4.75f).Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack).OnStart(OnBadgeMotionStart, _newLevelBadge));
        }
    }

    /// <summary>
    /// Unlike the unlock badges, the best-path badge is a scene object that is reused instead of
    /// instantiated.
    /// </summary>
    private void CheckBestPath(bool noDelay = false) {
        if (ScoreManager.Instance.DidBestPath) {
            bestPathBadge.SetActive(false);
            bestPathBadge.transform.localScale = new Vector3(3f, 3f, 3f);
            HOTween.To(bestPathBadge.transform, 0.3f, new TweenParms().Delay(noDelay ? 0f : _beatLength * 4.75f).Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack).OnStart(OnBadgeMotionStart, bestPathBadge));
        }
    }

    /// <summary>
    /// Receives the badge passed to OnStart as the first tween parameter. Only the best-path and
    /// high-score badges play a sound, and all of them are shown and have their particles started.
    /// </summary>
    private void OnBadgeMotionStart(TweenEvent data) {

        GameObject badge = ((object[])data.parms)[0] as GameObject;
        if (badge == bestPathBadge) {
            Global.SoundFxAudioManager.PlayOneShotAudio("ScoreBestPathBadge", Vector3.zero, 1f, false, 1f);
        } else if (badge == highScoreBadge) {
            Global.SoundFxAudioManager.PlayOneShotAudio("ScoreHighScoreBadge", Vector3.zero, 1f, false, 1f);
            // The high-score text is refreshed at the moment its badge appears, not when counting
            // ends.
            UpdateHighScoreField();
        }

        // The badge is activated only when its tween starts, so it stays hidden through the delay.
        badge.SetActive(true);

        ParticlesContainer pe = badge.GetComponentInChildren<ParticlesContainer>();

        if (pe != null) {
            if (pe.sparkling) {
                pe.sparkling.emit = true;
            }
            if (pe.oneShot) {
                pe.oneShot.Emit();
            }
        }

    }

    /// <summary>
    /// Reuses the scene's high-score badge, the same way CheckBestPath does.
    /// </summary>
    private void CheckHighScore(bool noDelay = false) {
        if (ScoreManager.Instance.IsBestScore) {
            highScoreBadge.SetActive(false);
            highScoreBadge.transform.localScale = new Vector3(3f, 3f, 3f);
            HOTween.To(highScoreBadge.transform, 0.3f, new TweenParms().Delay(noDelay ? 0f : _beatLength * 4.75f).Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack).OnStart(OnBadgeMotionStart, highScoreBadge));
        }
    }

    private void UpdateHighScoreField() {
        HOTween.Kill(LastScoreField);
        LastScoreField.transform.localScale = Vector3.one;
        // HOTween.From makes the field start at 1.1 scale and ease back down to 1.
        HOTween.From(LastScoreField.transform, 0.5f, new TweenParms().Prop("localScale", new Vector3(1.1f, 1.1f, 1.1f)).Ease(EaseType.EaseOutBack));
        // ScoreField holds the final score by the time this runs, so its text is copied as the new
        // high score.
        LastScoreField.text = _levelName + " - HIGH SCORE: " + ScoreField.text;
    }

    /// <summary>
    /// Starts the star's particles, then pops it to half scale in 0.2 s. A second tween brings it
    /// to full scale after a delay of three quarters of a beat length.
    /// </summary>
    private void AddStarNut(GameObject starNut) {
        ParticlesContainer pe = starNut.GetComponentInChildren<ParticlesContainer>();
        if (pe != null) {
            if (pe.sparkling) {
                pe.sparkling.emit = true;
            }
            if (pe.oneShot) {
                pe.oneShot.Emit();
            }
        }
        exSprite sprite = starNut.GetComponent<exSprite>();
        // The sprite is told to render with the global orthographic camera.
        sprite.renderCamera = Global.OrthographicCamera;
        HOTween.To(starNut.transform, 0.2f, new TweenParms().Prop("localScale", new Vector3(0.5f, 0.5f, 1f)).Ease(EaseType.EaseOutBack));
        HOTween.To(starNut.transform, 0.3f, new TweenParms().Delay(_beatLength * 0.75f).Prop("localScale", Vector3.one).Ease(EaseType.EaseOutBack));
    }
}
