/*
 * Wraps the object's exSprite, bound to the orthographic camera, so a page can switch to a named
 * frame of an atlas. Commit applies the change at once.
 */
using UnityEngine;

public class HelpScreenImage : MonoBehaviour 
{			
	
	public exSprite Sprite;
	
	private void Awake()
	{		   
		Sprite = gameObject.GetComponent<exSprite>();
		Sprite.renderCamera = Global.OrthographicCamera;
	}
	
	public void SetImageFromAtlas(exAtlas atlas, string name)
  	{
		int i = atlas.GetIndexByName(name);
		Sprite.SetSprite(atlas, i, false);
		Sprite.Commit();
	}
}
