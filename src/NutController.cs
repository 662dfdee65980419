/*
 * Sets each star sprite to "Enable" or "Disable" from the matching flag. A null array leaves them
 * unchanged, and nuts needs at least as many entries as there are flags.
 */
using UnityEngine;

public class NutController : MonoBehaviour {
	
	public exSpriteStateController[] nuts;

	public void Init(bool[] nutsValue){

		if(nutsValue != null){
			int index = 0;
			foreach(bool nut in nutsValue){
				if(nut)
					nuts[index].SetState("Enable");
				else
					nuts[index].SetState("Disable");

				index ++;
			}
		}
	}
	
	
}
