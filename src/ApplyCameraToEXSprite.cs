/*
 * Points ex2D sprites and sprite fonts at the camera found by tag, so they draw through it. Init
 * takes the camera of the first object tagged RenderCameraTAG and assigns it to the exSprite and
 * exSpriteFont on this object and, when Recursive is set, to those below it.
 */
using UnityEngine;

public class ApplyCameraToEXSprite : MonoBehaviour
{

    public bool AutoInit;

    public bool Recursive;

    public string RenderCameraTAG = "OrthographicCamera";

    public bool IncludeInactive = true;


    private Camera _renderCamera;



	// Use this for initialization
	void Start ()
	{
	    if (AutoInit)
	    {
		    Init();
	   	}
	}



    public void Init()
	{
		// With no object carrying the tag, FindWithTag gives null and reading camera from it
		// throws.
		_renderCamera = GameObject.FindWithTag ( RenderCameraTAG ).camera;
		ex2D.exSprite exsprite = gameObject.GetComponent<ex2D.exSprite>();
		ex2D.exSpriteFont spritefont = gameObject.GetComponent<ex2D.exSpriteFont>();
		if(exsprite) exsprite.renderCamera = _renderCamera;
		if(spritefont) spritefont.renderCamera = _renderCamera;




	    if(Recursive)
		{
			//Sprite

		    var items = gameObject.GetComponentsInChildren<ex2D.exSprite>(IncludeInactive);
		    // GetComponentsInChildren also returns this object's own components, so they are
		    // assigned twice.
		    for(int i = 0; i < items.Length; i ++)
		        items[i].renderCamera = _renderCamera;


			//Font
			ex2D.exSpriteFont[] fonts = gameObject.GetComponentsInChildren<ex2D.exSpriteFont>(IncludeInactive);
			for(int i = 0; i < fonts.Length; i ++)
				fonts[i].renderCamera = _renderCamera;
		}
	}
}
