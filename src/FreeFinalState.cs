/*
 * Shows only the store buttons that match the running platform: BlackBerry World on BB10, both
 * Amazon and Google Play on Android, and the App Store on iPhone. On any other platform all four
 * stay hidden.
 */
using UnityEngine;

public class FreeFinalState : FMSMachine.FMSState {

    public GameObject appStore;
    public GameObject googlePlay;
    public GameObject blackBerryWorld;
    public GameObject amazonStore;

    private void Awake() {
        blackBerryWorld.SetActive(Application.platform == RuntimePlatform.BB10Player);
        amazonStore.SetActive(Application.platform == RuntimePlatform.Android);
        googlePlay.SetActive(Application.platform == RuntimePlatform.Android);
        appStore.SetActive(Application.platform == RuntimePlatform.IPhonePlayer);
    }

    public override void Init() {
        base.Init();
    }
}
