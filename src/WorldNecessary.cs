/*
 * Shows how many stars and badges a locked world needs on sprite-font labels, and deactivates its
 * own game object once the world is unlocked.
 */
using UnityEngine;

public class WorldNecessary : MonoBehaviour {

	public exSpriteFont LabelStarNecessary;
	public exSpriteFont LabelBadgeNecessary;

	// Use this for initialization
	public void Init (BaseWorld<InkMonkeyLevelScoreData> world) {
        if (world.IsLocked)
        {
            LabelStarNecessary.text = world.amountStarsNecessary.ToString();
            LabelStarNecessary.Commit();

            // The badge label may be unassigned, and it keeps its current text when the world
            // needs no badges.
            if (LabelBadgeNecessary != null && world.amountBadgeNecessary > 0)
            {
                LabelBadgeNecessary.text = world.amountBadgeNecessary.ToString();
                LabelBadgeNecessary.Commit();
            }
        }
        else
        {
            Hide();
        }
	}

    private void Hide()
    {
        gameObject.SetActive(false);
    }
}
