/*
 * Loads a Resources texture when the renderer becomes visible. When it becomes invisible, it
 * either destroys the object or clears and unloads the texture, depending on the flags.
 */
using UnityEngine;

public class AutoDestroyBecameVisible : MonoBehaviour {

    public bool autoDestroy;
    public bool AutoLoadAndUnload = true;
    private bool visualized;
    public string folder;
    private Object assetRef;

    private void OnBecameVisible() {
        // The path joins folder and object name, so folder "Tex/" and an object named "Tree" load
        // "Tex/Tree".
        assetRef = Resources.Load(folder + name);
        Texture2D texture2d = assetRef as Texture2D;
        gameObject.renderer.material.SetTexture("Atlas Texture", texture2d);
        gameObject.renderer.material.mainTexture = texture2d;
        visualized = true;
    }

    private void OnBecameInvisible() {
        if (AutoLoadAndUnload) {
            // visualized stops the invisible handler from acting before any texture has been
            // loaded.
            if (visualized && autoDestroy) {
                Destroy(gameObject);
            } else if (visualized) {
                gameObject.renderer.material.mainTexture = null;
                Resources.UnloadAsset(assetRef);
            }
        }
    }
}
