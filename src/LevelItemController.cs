/*
 * Shows one level slot: lock icon, earned stars, two-digit level number, background state, badge
 * path and, for locked levels, the stars still needed. A touch forwards the level data to OnSelect
 * unless the level is locked.
 */
using System;
using UnityEngine;
using System.IO;

public class LevelItemController : MonoBehaviour {
	
	public exSprite locker;
	public NutController fruitController;
	public exSpriteStateController bgItem;
	public exSpriteFont indexLevel;
	public exSpriteFont labelNecessary;

	public exSpriteStateController bestPath;

	public Action<BaseLevelData<InkMonkeyLevelScoreData>> OnSelect;

	private BaseLevelData<InkMonkeyLevelScoreData> data;

	public void Init(BaseLevelData<InkMonkeyLevelScoreData> level){
		data = level;
		gameObject.GetComponentInChildren<Touchable>().OnTouch += delegate(Touchable sender) { OnTouch(); };

		locker.gameObject.SetActive (level.IsLocked);

		fruitController.Init (level.score.bestStarsCaptured);

		bestPath.gameObject.SetActive (!level.IsLocked);

		int labelIndex = level.index+1;
		// Pads the label to two digits: index 4 shows "05", index 11 shows "12".
		string localIndex = labelIndex < 10?"0"+labelIndex:labelIndex.ToString();

		indexLevel.text = localIndex;
		indexLevel.Commit();

		bgItem.SetState ("Normal");


		if (File.Exists(CoreLevelDef.PERSISTENT_DATA_FOLDER + "/Levels/" + level.index + ".xml"))
		{	
			indexLevel.Commit ();
		}


		if(level.completed){
			// Three best stars switch the background to its Gold state.
			if(level.score.GetAmountBestCapturedStars() == 3)
				bgItem.SetState ("Gold");

			fruitController.Init(level.score.bestStarsCaptured);

			if(level.score.badge){
				bestPath.SetState("Full");
			}
		} else {
			if(level.IsLocked){
				fruitController.gameObject.SetActive(false);

				// Pads the needed star count to three digits: 7 gives "007", 45 gives "045", 120
				// stays "120".
				labelNecessary.text = level.amountStarsNecessary < 100?"0"+(level.amountStarsNecessary < 10? "0"+level.amountStarsNecessary.ToString(): level.amountStarsNecessary.ToString()):level.amountStarsNecessary.ToString();
				labelNecessary.Commit();
			}
		}
	}
	
	protected void OnTouch(){
		// Touches are ignored on locked levels and when no OnSelect subscriber exists.
		if(OnSelect != null && (!data.IsLocked)){
			OnSelect(this.data);
		}
	}
	
	
}
