/*
 * Screen kinds passed to ScreensManager, with None at -1 and the rest from 0.
 */
using UnityEngine;

public enum ScreenType
{
    None = -1,
    PauseScreen,
    ScoreScreen,
    HelpScreen
}
