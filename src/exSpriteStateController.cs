/*
 * Switches a sprite to the atlas texture named by a state, finding the state by its name. When no
 * target is set, it uses the exSprite on this object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class exSpriteStateController : MonoBehaviour
{
	public exSprite target;
	public List<exSpriteState> states;

	public void SetState(string state)
	{
		if(target == null)
		{
			target = gameObject.GetComponent<exSprite>();
		}

		exSpriteState st = states.Find(delegate(exSpriteState ex) { return ex.name == state; });

		target.SetSprite(target.atlas, target.atlas.GetIndexByName(st.textureName), false);
		target.Commit();
	}
}

[Serializable]
public class exSpriteState 
{
	public string textureName;
	public string name;
}
