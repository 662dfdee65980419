using UnityEngine;
using FMSMachine;
#if !UNITY_3_5
#endif


public class WorldItemController : BaseButton {

	public exSprite locker;

	public WorldNecessary worldNecessary;

	public Texture2D hiddenTexture;

	public void Init(BaseWorld<InkMonkeyLevelScoreData> world){
		btAnim = gameObject.GetComponent<ButtonAnimation> ();

		worldNecessary = gameObject.GetComponentInChildren<WorldNecessary>();
		
		if (world != null) {
			locker.gameObject.SetActive (world.locked);

			worldNecessary.Init(world);

			if(world.isBonus && !world.IsLocked){
				gameObject.renderer.material.mainTexture = hiddenTexture;
			}

			OnTouch += HandleHandleOnTouch;
		} else {
			CreateBannerFull();
		}
	}

	void CreateBannerFull(){
		locker.gameObject.SetActive (false);
		worldNecessary.gameObject.SetActive(false);

		GameObject obj = (GameObject.Instantiate(Resources.Load("Game/Free/FreeWorldSelectorItem")) as GameObject);
		obj.transform.parent = this.gameObject.transform;
		obj.transform.localPosition = new Vector3(70,0,0);

		Sprite.enabled = false;

		btAnim = obj.GetComponent<ButtonAnimation> ();

		gameObject.GetComponentInChildren<BtnGetFull>().OnTouch += (sender) => {
			Flurry.LogEvent ("Botao Comprar: Selecao mundo");
		};
		
		this.OnTouch += (sender) => {
			Flurry.LogEvent ("Botao Comprar: Selecao mundo");
			Application.OpenURL(Global.FULL_GOOGLE_PLAY_GAME_URL);
		};
	}
	
	void HandleHandleOnTouch (Touchable sender)
	{
		int index = int.Parse (this.id);

		BaseWorld<InkMonkeyLevelScoreData> world = LevelManager<InkMonkeyLevelScoreData>.Get().GetWorld(index);

		if(world != null){
			if(!world.IsLocked){
				// change selector! yeah!!!!
				
				LevelManager<InkMonkeyLevelScoreData>.Get().SetWorld(index);
				
				if(index == 0){
					if(Global.ALWAYS_SHOW_INTRO){
						
						Global.RootFMS.ChangeState("IntroStoryState", "Loader", false);
						
					} else {
						if(BasePlayerPreference<JaltaNiaPreference>.Get().VisualizedIntro %3 == 0 || BasePlayerPreference<JaltaNiaPreference>.Get().VisualizedIntro == 0){
							
							BasePlayerPreference<JaltaNiaPreference>.Get().VisualizedIntro += 1;
							BasePlayerPreference<JaltaNiaPreference>.Save();
							
							Global.RootFMS.ChangeState("IntroStoryState", "Loader", false);
						} else {
							BasePlayerPreference<JaltaNiaPreference>.Get().VisualizedIntro += 1;
							BasePlayerPreference<JaltaNiaPreference>.Save();
							
							Global.RootFMS.ChangeState("LevelSelectorState", "Loader", false);
						}
					}
					
				} else {
					Global.RootFMS.ChangeState("LevelSelectorState", "Loader", false);
				}
				
			}
		} else {
			Application.OpenURL(Global.FULL_GOOGLE_PLAY_GAME_URL);
		}
	}
	
}
