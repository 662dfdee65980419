/*
 * Shows the player's totals at Awake, with stars zero-padded to three digits and badges to two,
 * then commits both labels.
 */
using UnityEngine;

public class UserInfo : MonoBehaviour {

    public exSpriteFont labelStars, labelBadge;
    private LevelManager<InkMonkeyLevelScoreData> levelManager;

    private void Awake() {
        levelManager = LevelManager<InkMonkeyLevelScoreData>.Get();

        // 7 stars become "007", 42 become "042", and 150 stays "150".
        string txt = levelManager.GetAmountStarsCaptured() < 100 ? "0" + levelManager.GetAmountStarsCaptured().ToString() : levelManager.GetAmountStarsCaptured().ToString();
        txt = levelManager.GetAmountStarsCaptured() < 10 ? "0" + txt : txt;
        labelStars.text = txt;

        // 5 badges become "05", while 12 stays "12".
        labelBadge.text = levelManager.GetAmountBadgeCaptured() < 10 ? "0" + levelManager.GetAmountBadgeCaptured().ToString() : levelManager.GetAmountBadgeCaptured().ToString();
        labelStars.Commit();
        labelBadge.Commit();
    }
}
