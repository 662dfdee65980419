/*
 * Touchable page indicator that keeps its page index and switches its sprite between the "On" and
 * "Off" states.
 */
using UnityEngine;

public class PaginationItem : Touchable {
	
	public exSpriteStateController state;

	public exSpriteFont label;
	
	public int index;
	
	public void Init(string labelValue){
		
	}

	public void Active(){
		state.SetState("On");
	}

	public void Deactive(){
		state.SetState("Off");
	}
}
