/*
 * Runs the home menu. Awake removes the freePlate sprite in the full build and pins the three
 * button groups to screen anchors. Init switches the music to the main track, signs in to the
 * social service in the full build, subscribes HandleTouch to every button and hides or moves
 * buttons by build, platform and preference. HandleTouch maps each button id to a state change, a
 * share dialog, a mute toggle, or a store or leaderboard call.
 */
using UnityEngine;
using FMSMachine;

public class HomeState : FMSState {

	public Touchable playButton;

	public BaseButton[] buttons;

	public exSprite freePlate;

	public GameObject TopLeftButtons;
	public GameObject TopRightButtons;
	public GameObject BottomCenterButtons;

	/// <summary>
	/// Screen-anchor positions copied from AlignmentManager by setupInterface, with their z
	/// replaced.
	/// </summary>
	private Vector3 TL;
	private Vector3 TR;
	private Vector3 BC;

	// Use this for initialization
	void Awake(){
		if(!Global.IS_FREE_VERSION){
			GameObject.Destroy (freePlate);
		}
		
		setupInterface();
	}

	public override void Init ()
	{
		base.Init ();

		Global.SoundFxAudioManager.StopAllSounds();

		// Fades the soft track out and brings the main track to 0.5. If the main track is already
		// playing it is only faded up, so coming back from another menu does not restart it.
		Global.SoundTrackAudioManager.FadeVolume("SoftSoundTrack", 0f, 0.07f, true);

		if(Global.SoundTrackAudioManager.IsPlaying("MainSoundTrack")) Global.SoundTrackAudioManager.FadeVolume("MainSoundTrack", 0.5f, 0.05f, false);
		else Global.SoundTrackAudioManager.PlayAudio("MainSoundTrack", true, 0.5f, 0f);

		if(!Global.IS_FREE_VERSION){
			SocialHelper.Get().Authenticate();
		}

		foreach(BaseButton bt in buttons){
			bt.OnTouch += HandleTouch;

			if(Global.IS_FREE_VERSION || Application.platform == RuntimePlatform.Android){
				if(bt.id == "GameCenter"){
					bt.gameObject.SetActive(false);
				}
			}

			switch(bt.id){
			case "Options":
				break;
				
			// This case hides the GameCenter button in every build and on every platform.
			case "GameCenter":
				bt.gameObject.SetActive(false);
				break;
				
			case "Facebook":
				break;
				
			case "BuyFullVersionHome":
				if(!Global.IS_FREE_VERSION){
			 		bt.gameObject.SetActive(false);
				}
				break;

			case "Twitter":
				break;
				
			case "ShowBonusContent":
				// The bonus button shows only in the full build with the ShowBonusContent
				// preference set, and it is then placed at local (45, -45, 0).
				if(!BasePlayerPreference<JaltaNiaPreference>.Get().ShowBonusContent || Global.IS_FREE_VERSION){
					bt.Disable();
					
					bt.renderer.enabled = false;
					bt.gameObject.SetActive(false); ;
				} else{
					bt.transform.localPosition = new Vector3(45, -45, 0);
				}
				break;
			}

		}

	}

	public void HandleTouch(Touchable sender){
		// A touch on any button first closes an open quit confirmation.
		if(box != null){
				box.GetComponent<ConfirmationBox>().HideConfirmation();
		}

		switch(sender.id){
		case "Play":
			Root.ChangeState("WorldSelectorState", "Loader", false);
			break;

		case "Credits":
			Root.ChangeState("CreditsState", "Loader", false);
			break;

		case "Facebook":
			Flurry.LogEvent ("Share: Facebook");
			Facebook.Share("http://www.game.example", "http://www.game.example/logo.jpg", "Fruits'n Tails",
			               "I'm playing Fruits'n Tails, an amazing action puzzle game by Lanledor!",
			               "Discover the true secret of Da Vinci! Try an innovative gameplay and enjoy dozens of levels. Available on iOS, Android and BlackBerry! =D", 
			               "http://www.game.example");
			break;

		case "Twitter":
			Flurry.LogEvent ("Share: Twitter");
			Twitter.Share("http://www.game.example", "puzzlegameaccount", "I'm playing Fruits'n Tails, an amazing action puzzle game by Lanledor. Available on app stores! =D", "en");
			break;

		case "SoundFx":
			Global.SoundFxAudioManager.ToggleMute();
			break;

		case "SoundTrack":
			Global.SoundTrackAudioManager.ToggleMute();
			break;

		case "BuyFullVersionHome":
			Application.OpenURL(Global.FULL_GOOGLE_PLAY_GAME_URL);
			break;

		case "GameCenter":
			SocialHelper.Get().ShowLeaderboard();
			break;

		case "ShowBonusContent":
			Root.ChangeState("FinalBonusState", "Loader", false);
		break;
		}
	}

	private GameObject box = null;
	
	void Update(){
		// The first Escape press loads the ConfirmationBox prefab, places it at z -220 and asks
		// about quitting. While a box exists, Escape hides it instead.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (box == null) {
				box = GameObject.Instantiate(Resources.Load("Prefabs/Interface/ConfirmationBox", typeof(GameObject))) as GameObject;

				box.transform.position = new Vector3 (0, 0, -220f);
			
				ConfirmationBox boxControll = box.GetComponent<ConfirmationBox> ();

				// QuitApplicationAfterConfirmation is handed to the box as the action that ends
				// the application.
				boxControll.ShowConfirmation ("Are you sure you want to\nquit the game?", QuitApplicationAfterConfirmation, null, false);
			} else {
				ConfirmationBox boxControll = box.GetComponent<ConfirmationBox> ();
				boxControll.HideConfirmation ();
			}
		}
	}

	void QuitApplicationAfterConfirmation(){
		Application.Quit ();
	}

	void setupInterface(){
		// UpdateInterface runs before the anchors are read, so they match the current screen.
		AlignmentManager.Instance.UpdateInterface();


		TL = AlignmentManager.TL;
		TR = AlignmentManager.TR;
		BC = AlignmentManager.BC;
		
		// All three anchors share depth -200, whatever depth the alignment produced.
		BC.z = TR.z = TL.z = -200f;
		
		TopLeftButtons.transform.position = TL;
		TopRightButtons.transform.position = TR;
		BottomCenterButtons.transform.position = BC;
	}
}
