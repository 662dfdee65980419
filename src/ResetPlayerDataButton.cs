/*
 * A pause-screen button that toggles a confirmation box. Confirming copies the bundled
 * level-manager and per-world level files for the current edition and device back over saved
 * progress. A second box then reloads the scene.
 */
using UnityEngine;
using System;

public class ResetPlayerDataButton : BaseButton
{
    private GameObject box;
    
    public override void InternalTouch()
    {
        // A second touch while the box exists hides it instead of creating another.
        if ( box == null )
        {
            box = Instantiate(Resources.Load<GameObject>("Prefabs/Interface/ConfirmationBox")) as GameObject;
            box.transform.position = new Vector3(0, -170, -100);
            ConfirmationBox c = box.GetComponent<ConfirmationBox>();
            c.ShowConfirmation("ARE YOU SURE YOU WANT TO\nRESET YOUR PROGRESS?\n(THIS CANNOT BE UNDONE)", ResetPlayerProgress, EnablePauseScreenButtons, false);
            // The pause buttons stay disabled until the cancel callback, EnablePauseScreenButtons,
            // turns them back on.
            ScreensManager.Instance.DisableScreenButtons(ScreenType.PauseScreen);
        }
        else
        {
            ConfirmationBox c = box.GetComponent<ConfirmationBox>();
            c.HideConfirmation();
        }
        base.InternalTouch();
    }
    
    public void ResetPlayerProgress()
    {
        var origin = String.Format("Install/" + (Global.IS_FREE_VERSION ? "Free" : "Full"), Global.IS_TABLET ? "Tablet" : "Handheld") + "/LevelManager/LevelManager";
        InstallManager.InstallFileFromResource(origin, "/LevelManager", ".xml");

        // Loops once per world of the current edition. Full version on a tablet, world 0, copies
        // Install/Full/Tablet/Levels/0 into /Levels/0.
        for (int i = 0; i < (Global.IS_FREE_VERSION ? MainGame.instance.freeVersionAmountWorlds : MainGame.instance.fullVersionAmountWorlds); i++) {
            origin = String.Format("Install/{1}/{0}/Levels/" + i, Global.IS_TABLET ? "Tablet" : "Handheld", Global.IS_FREE_VERSION ? "Free" : "Full");

            InstallManager.InstallFolderFromResource(origin, "/Levels/" + i, ".xml");
        }

        GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/Interface/ConfirmationBox")) as GameObject;
        go.transform.position = new Vector3(0, -170, -110);
        ConfirmationBox c = go.GetComponent<ConfirmationBox>();
        c.ShowConfirmation("YOUR PROGRESS\nHAS BEEN RESETED\nTHE GAME WILL RESTART", RestartGameAfterReset, null, true);
    }
    
    private void EnablePauseScreenButtons()
    {
        ScreensManager.Instance.EnableScreenButtons(ScreenType.PauseScreen);
    }
    
    private void RestartGameAfterReset()
    {
        // Reloading the current scene restarts the game on the reinstalled data.
        Application.LoadLevel(Application.loadedLevel);
    }
    
}
