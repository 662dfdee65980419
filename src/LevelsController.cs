/*
 * Lays out one item per level of the current world in 2 by 3 grids, placing pages side by side and
 * sizing the scroll to match. When a level is picked, it is stored and saved, and the game state
 * starts.
 */
using UnityEngine;
using FMSMachine;

public class LevelsController : MonoBehaviour {
		
	private int totalCollum = 2;
	private int totalRow = 3;

	private float distanceX = 290;
	private float distanceY = -252;

	/// <summary>
	/// Equal to Scrollable.pageSizeW (698); a gap between them makes later pages drift when
	/// snapped.
	/// </summary>
	private float pageDistance = 698;

	public LevelItemController levelInstance;

	private int currentRow = 0;
	private int currentCollum = 0;
	private float currentPageDistance = 0;

	private FMSState rootState;

	public Scrollable scroll;
	
	public void Init(FMSState root){
		rootState = root;

		// add levels
		BaseWorld<InkMonkeyLevelScoreData> world = LevelManager<InkMonkeyLevelScoreData>.Get().GetCurrentWorld();

		int totalLevels = world.levels.Length;

		// Six items fit per page, so 14 levels give ceil(2.33) = 3 pages.
		scroll.totalPage = Mathf.CeilToInt(((float)totalLevels / (totalRow* totalCollum)));

		for (int i = 0; i <  totalLevels; i++) {

			LevelItemController level = (GameObject.Instantiate(levelInstance) as LevelItemController);

			BaseLevelData<InkMonkeyLevelScoreData> levelData = world.GetLevel(i);

			// A missing level gets an unlocked placeholder with index i and world 0, so every slot
			// still shows an item.
			if(levelData == null){
				levelData = new BaseLevelData<InkMonkeyLevelScoreData>();
				levelData.score = new InkMonkeyLevelScoreData();

				levelData.locked = false;
				levelData.index = i;
				levelData.worldIndex = 0;
			}

			level.Init(levelData);

			level.name = "Level - " + (levelData.index+1);

			level.gameObject.transform.parent = this.gameObject.transform;

			Vector3 pos = level.transform.position;

			// The position is taken before the counters advance. Items 0 to 5 land at x 0 or 290
			// and y 0, -252 or -504. After the third row the page offset grows by 698, so item 6
			// sits at (698, 0).
			pos.x = this.currentPageDistance + (this.currentCollum * this.distanceX); 
			pos.y = this.currentRow * this.distanceY;

			level.OnSelect += HandleItemSelected;

			if(this.currentCollum +1 == this.totalCollum){

				this.currentCollum  = 0;
				this.currentRow += 1;


			} else {
				this.currentCollum += 1;
			}


			
				if (this.currentRow + 1 > this.totalRow) {
					this.currentCollum = 0;
					this.currentPageDistance += this.pageDistance;
					this.currentRow = 0;
				} 

			level.transform.localPosition = pos;

		}

		// The template is hidden only after every clone is made, so the clones start active.
		levelInstance.gameObject.SetActive (false);

		scroll.Init ();
	}

	protected void HandleItemSelected(BaseLevelData<InkMonkeyLevelScoreData> data){
		// Stores the chosen level, saves, fades out the soft track and hands off to GameState
		// through the owning state's Root.
		LevelManager<InkMonkeyLevelScoreData>.Get().SetLevel(data.worldIndex, data.index);

		LevelManager<InkMonkeyLevelScoreData>.Get().Save(false, false);
		
		Global.SoundTrackAudioManager.FadeVolume("SoftSoundTrack", 0f, 0.05f, true);

		rootState.Root.ChangeState("GameState", "Loader", false);

	}

}
