/*
 * Builds and animates the in-game pause panel. In Awake it connects the buttons and shows the
 * current chapter and level numbers. It also decides whether the Next button is shown or replaced
 * by a locked panel counting the golden fruits or best-path badges still missing. Transitions
 * slide the container in from y 978 and fade the shadow sprite from clear black to white. Both
 * tweens ignore the time scale, so they still run while the game is paused. Button touches leave
 * for another state, toggle audio mute or set up the next level.
 */
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class PauseScreen : AbstractScreen
{
    /// <summary>
    /// Buttons are matched by id in HandleButtonOnTouch. The one with id "Next" is handled by
    /// SetupNextLevelButton, and all others are subscribed directly in Awake.
    /// </summary>
    public BaseButton[] buttons;
    public exSprite shadow;
    public GameObject container;

    public Transform containerButtons;
    public exSpriteFont levelField;

    /// <summary>
    /// Panel shown in place of the Next button when whatever follows is locked. It is hidden in
    /// each branch that enables Next.
    /// </summary>
    public GameObject NextLevelLockedButton;
    public exSpriteFont necesssaryItemsField;
    public exSpriteFont instructionsField;
    public exSprite missingItemSprite;

    /// <summary>
    /// These offsets are passed to Translate, so they move the button row relative to where it
    /// already is, not to an absolute spot. The locked layout shifts 25 units further left than the
    /// unlocked one.
    /// </summary>
    private Vector3 lockedButtonsContainerPos = new Vector3(-101, 0, 0);
    private Vector3 originalButtonsContainerPos = new Vector3(-76, 0, 0);

    /// <summary>
    /// Fetched in Awake before the buttons are set up, because SetupNextLevelButton reads it.
    /// </summary>
    LevelManager<InkMonkeyLevelScoreData> levelManager;

    /// <summary>
    /// Sets the screen type before base.OnAwake so the type is already in place when the base
    /// method runs.
    /// </summary>
    protected override void OnAwake()
    {
        Type = ScreenType.PauseScreen;
        base.OnAwake();
    }

    void Awake()
    {
        levelManager = LevelManager<InkMonkeyLevelScoreData>.Get();

        foreach(BaseButton b in buttons)
        {
            // Next is subscribed only inside SetupNextLevelButton and only in the branches that
            // leave it active, so a hidden Next never gets a touch handler.
            if( b.id == "Next" )
            {
                SetupNextLevelButton(b);
            }
            else
            {
                b.OnTouch += HandleButtonOnTouch;
            }
        }

        // Indices are zero-based, so world index 0 and level index 4 show as "Chapter: 1 - Level:
        // 5".
        string level = "Chapter: " + (levelManager.GetCurrentWorld().index + 1) + " - Level: " + (levelManager.GetCurrentLevel().index + 1);
        levelField.text = level;
        levelField.Commit();
    }

    /// <summary>
    /// Picks one of three cases: a next level exists, else a next world exists, else neither. Each
    /// case shifts the button row, then either hides Next and fills the missing-count panel, or
    /// hides the locked panel and enables Next.
    /// </summary>
    void SetupNextLevelButton(BaseButton button)
    {
        int stars;
        int starsCaptured;
        int amountStarsMissing;

        if ( levelManager.HasNextLevel() ) /* Proximo Level */
        {
            // In this branch only the count text is written; the instruction text and icon keep
            // whatever the prefab holds.
            if ( levelManager.GetNextLevel().locked ) /* Next Level ESTA LOQUEADO */
            {
                containerButtons.transform.Translate( lockedButtonsContainerPos );

                stars = levelManager.GetNextLevel().amountStarsNecessary;
                starsCaptured = levelManager.GetAmountStarsCaptured();
                
                amountStarsMissing = stars - starsCaptured;
                // Counts below 10 get a leading zero, so 7 missing shows "07" and 12 shows "12".
                necesssaryItemsField.text = (( amountStarsMissing < 10 ) ? "0" + amountStarsMissing.ToString() : amountStarsMissing.ToString());
                necesssaryItemsField.Commit();

                button.gameObject.SetActive(false);
            }
            else /* Next Level NAO ESTA LOQUEADO */
            {
                containerButtons.transform.Translate( originalButtonsContainerPos );

                NextLevelLockedButton.gameObject.SetActive(false);
                button.OnTouch += HandleButtonOnTouch;
                button.gameObject.SetActive(true);
            }
        }
        else if ( levelManager.HasNextWorld() ) /* Proximo World */
        {
            if ( levelManager.GetNextWorld().locked ) /* Next World ESTA LOQUEADO */
            {
                containerButtons.transform.Translate( lockedButtonsContainerPos );

                stars = levelManager.GetNextWorld().amountStarsNecessary;
                starsCaptured = levelManager.GetAmountStarsCaptured();
                
                amountStarsMissing = stars - starsCaptured;

                button.gameObject.SetActive(false);

                // A bonus world can still be locked with no fruits missing, or surplus ones; then
                // the missing count switches to best-path badges.
                if( amountStarsMissing <= 0 && levelManager.GetNextWorld().isBonus )
                {                    
                    // Badges needed come from the next world and badges captured from the level
                    // manager's overall count. For example, 10 needed and 6 captured shows "04".
                    int badges = levelManager.GetNextWorld().amountBadgeNecessary;
                    int badgesCaptured = levelManager.GetAmountBadgeCaptured();
                    
                    int amountBadgesMissing = badges - badgesCaptured;

                    necesssaryItemsField.text = (( amountBadgesMissing < 10 ) ? "0" + amountBadgesMissing.ToString() : amountBadgesMissing.ToString());
                    
                    instructionsField.text = Regex.Unescape( "best path\nneeded" );

                    // Switches the icon to the atlas entry named bestpath. The three Commit calls
                    // after the if/else apply the new sprite and both texts.
                    missingItemSprite.SetSprite( missingItemSprite.atlas, missingItemSprite.atlas.GetIndexByName("bestpath"), false );
                }
                else
                {
                    necesssaryItemsField.text = (( amountStarsMissing < 10 ) ? "0" + amountStarsMissing.ToString() : amountStarsMissing.ToString());
                    
                    instructionsField.text = Regex.Unescape( "golden fruits\nneeded" );

                    missingItemSprite.SetSprite( missingItemSprite.atlas, missingItemSprite.atlas.GetIndexByName("goldenfruit"), false );
                }

                missingItemSprite.Commit();
                necesssaryItemsField.Commit();
                instructionsField.Commit();
            }
            else /* Next World NAO ESTA LOQUEADO */
            {
                containerButtons.transform.Translate( originalButtonsContainerPos );

                NextLevelLockedButton.gameObject.SetActive(false);
                button.OnTouch += HandleButtonOnTouch;
                button.gameObject.SetActive(true);
            }
        }
        else
        {
            // No next level and no next world: Next stays hidden unless the player holds every
            // star and badge counted below.
            containerButtons.transform.Translate( lockedButtonsContainerPos );
            
            // The total is fullVersionAmountLevels times fullVersionAmountWorlds, with three stars
            // and one badge per level. For example, 20 by 5 gives 100 levels, 300 stars and 100
            // badges.
            int levels = MainGame.instance.fullVersionAmountLevels * MainGame.instance.fullVersionAmountWorlds;
            stars = levels * 3;
            starsCaptured = levelManager.GetAmountStarsCaptured();
            amountStarsMissing = stars - starsCaptured;

            int badgesNec = levels;
            int badgesCpt = levelManager.GetAmountBadgeCaptured();
            int badgesMissing = badgesNec - badgesCpt;
                            
            
            // Missing stars are reported first; badges are shown only once no star is missing.
            if( amountStarsMissing > 0 ) 
            {
                necesssaryItemsField.text = (( amountStarsMissing < 10 ) ? "0" + amountStarsMissing.ToString() : amountStarsMissing.ToString());       
                instructionsField.text = Regex.Unescape( "golden fruits\nneeded" );
                missingItemSprite.SetSprite( missingItemSprite.atlas, missingItemSprite.atlas.GetIndexByName("goldenfruit"), false );
            }
            else if( badgesMissing > 0 )
            {
                necesssaryItemsField.text = (( badgesMissing < 10 ) ? "0" + badgesMissing.ToString() : badgesMissing.ToString());
                instructionsField.text = Regex.Unescape( "best path\nneeded" );
                missingItemSprite.SetSprite( missingItemSprite.atlas, missingItemSprite.atlas.GetIndexByName("bestpath"), false );
            }
            else
            {
                // Only when nothing is missing is Next enabled, yet the row keeps the locked
                // offset applied at the top of this branch.
                NextLevelLockedButton.gameObject.SetActive(false);
                button.OnTouch += HandleButtonOnTouch;
                button.gameObject.SetActive(true);
            }

            // These commits run in all three sub-cases, including the one where no text or sprite
            // was changed.
            missingItemSprite.Commit();
            necesssaryItemsField.Commit();
            instructionsField.Commit();
        }
    }

    /// <summary>
    /// Resets the shadow to fully transparent and places the container 978 units up. It then tweens
    /// the container to the origin over 0.5 s after a 0.2 s delay. OnTransitionInComplete is
    /// reported when that tween ends, not when this method returns.
    /// </summary>
    protected override void OnTransitionIn()
    {
        shadow.color = new Color(0f, 0f, 0f, 0f);
        container.transform.localPosition = new Vector3(0, 978, 0);

        TweenParms tweenParms = new TweenParms()
            .Prop("localPosition", Vector3.zero)
            .Ease(EaseType.EaseOutQuint)
            .UpdateType(UpdateType.TimeScaleIndependentUpdate).Delay(0.2f)
            .OnComplete(() =>
            {
            base.OnTransitionInComplete();
        });
        HOTween.To(container.transform, 0.5f, tweenParms);

        // The shadow tween changes the sprite's color property, so Commit is called on every
        // update and on completion to apply each new color.
        TweenParms tween2 = new TweenParms()
            .Prop("color", Color.white)
            .Ease(EaseType.EaseOutQuint)
            .UpdateType(UpdateType.TimeScaleIndependentUpdate)
            .OnUpdate(delegate (TweenEvent p_callbackData)
            {
            shadow.Commit();
        })
            .OnComplete(delegate ()
            {
            shadow.Commit();
        });
        HOTween.To(shadow, 0.4f, tween2);

        // The base method is called last, after both tweens have been started.
        base.OnTransitionIn();
    }

    protected override void OnTransitionOut(Action callback)
    {
        // Every object tagged ConfirmationBox in the scene is hidden before the panel leaves.
        GameObject[] ConfirmationButtons = GameObject.FindGameObjectsWithTag("ConfirmationBox");
        if (ConfirmationButtons.Length > 0)
        {
            for (int i = 0; i < ConfirmationButtons.Length; i++)
            {
                ConfirmationBox component = ConfirmationButtons[i].GetComponent<ConfirmationBox>();
                component.GetComponent<ConfirmationBox>().HideConfirmation();
            }
        }

        // Killing the shadow's running tweens first keeps an unfinished fade-in from competing
        // with this fade-out. The container's tweens are killed the same way just before its
        // slide.
        HOTween.Kill(shadow);

        TweenParms tween2 = new TweenParms()
            .Prop("color", Color.clear)
            .Ease(EaseType.EaseInQuint)
            .UpdateType(UpdateType.TimeScaleIndependentUpdate)
            .OnUpdate(delegate (TweenEvent p_callbackData)
            {
            shadow.Commit();
        });
        HOTween.To(shadow, 0.4f, tween2);

        // The slide back up to y 978 drives completion: the caller's callback runs first, then
        // OnTransitionOutComplete. base.OnTransitionOut gets null because the callback is already
        // bound to this tween.
        TweenParms tweenParms = new TweenParms()
            .Prop("localPosition", new Vector3(0, 978, 0))
            .UpdateType(UpdateType.TimeScaleIndependentUpdate)
            .Ease(EaseType.EaseInQuint)
            .OnComplete(() =>
            {
                if (callback != null)
                    callback();

                base.OnTransitionOutComplete();
            });
        HOTween.Kill(container.transform);
        HOTween.To(container.transform, 0.5f, tweenParms);

        base.OnTransitionOut(null);
    }

    /// <summary>
    /// Disables this screen's own buttons, then whatever the base class disables.
    /// </summary>
    public override void DisableButtons()
    {
        foreach(BaseButton b in buttons)
        {
            b.Disable();
        }

        base.DisableButtons();
    }

    public override void EnableButtons()
    {
        foreach(BaseButton b in buttons)
        {
            b.Enable();
        }

        base.EnableButtons();
    }

    /// <summary>
    /// Slides the container 900 units left and runs callback when the slide ends. ShowScreen later
    /// brings it back to the origin.
    /// </summary>
    public void HideScreen(Action callback)
    {
        TweenParms tweenParms = new TweenParms()
            .Prop("localPosition", new Vector3(-900, 0, 0))
            .UpdateType(UpdateType.TimeScaleIndependentUpdate)
            .Ease(EaseType.EaseInQuint);
        tweenParms.OnComplete(() =>
        {
            callback();
        });
        HOTween.To(container.transform, 0.5f, tweenParms);
    }

    /// <summary>
    /// Pauses TouchManager, then slides the container back to the origin. Transition-in completion
    /// is reported when the slide ends.
    /// </summary>
    public void ShowScreen()
    {
        TouchManager.Pause();

        TweenParms tweenParms = new TweenParms()
            .Prop("localPosition", Vector3.zero)
            .UpdateType(UpdateType.TimeScaleIndependentUpdate)
            .Ease(EaseType.EaseOutQuad)
            .OnComplete(() =>
            {
                base.OnTransitionInComplete();
            });
        HOTween.To(container.transform, 0.5f, tweenParms);
    }

    void HandleButtonOnTouch(Touchable sender)
    {
        // Dispatches on the touched button's id; ids not listed are ignored.
        switch (sender.id)
        {
            case "Home":
                // Toggles the time pause that was set when this screen opened, before the root
                // state machine changes to HomeState through the Loader.
                TimeManager.TogglePause(0);
                Global.RootFMS.ChangeState( "HomeState", "Loader", false );
                break;

            case "List":
                // Same as Home, but the target state is the level selector.
                TimeManager.TogglePause(0);
                Global.RootFMS.ChangeState( "LevelSelectorState", "Loader", false );
                break;

            // The sound buttons flip and save their mute preference.
            case "SoundFx":
                Global.SoundFxAudioManager.ToggleMute();
                break;

            case "SoundTrack":
                Global.SoundTrackAudioManager.ToggleMute();
                break;

            // Accepted but does nothing here.
            case "Reset":
                break;

            case "Next":
                // Moving to the next level is left to LevelsManager.Instance.SetupNextLevel.
                LevelsManager.Instance.SetupNextLevel();
                break;
        }
    }
}
