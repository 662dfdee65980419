/*
 * Scrolls a texture by setting its offset each frame to speed times elapsed time. A Material
 * assigned in the inspector takes precedence over the renderer's own material.
 */
using UnityEngine;

public class TextureMotion : MonoBehaviour 
{
	public float OffsetY = 0.5f;
	public float OffsetX = 0.0f;
	public bool UseThisObjectMaterial = false;
	public Material Material;
	public string PropertyName = "_MainTex";
	public bool Render = false;
	
	// Use this for initialization
	void Start ()
	{
		if(Material)
		{
			Material.SetTextureOffset(PropertyName, new Vector2(0,0));
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Render)
		{
			if(Material)
			{
				// The offset is absolute rather than accumulated: with OffsetY 0.5, at Time.time 4
				// the y offset is 2.0.
				Material.SetTextureOffset(PropertyName, new Vector2(OffsetX*Time.time, OffsetY*Time.time));
			}else{
				if(UseThisObjectMaterial) GetComponent<MeshRenderer>().material.SetTextureOffset(PropertyName, new Vector2(OffsetX*Time.time, OffsetY*Time.time));
			}
		}
	}
	
	// Resets the texture offset to zero
	public void Reset ()
	{
		// Reset does not clear Render, so a running scroll is set again on the next Update.
		if(Material)
		{
			Material.SetTextureOffset(PropertyName, new Vector2(0,0));
		}else{
			if(UseThisObjectMaterial) GetComponent<MeshRenderer>().material.SetTextureOffset(PropertyName, new Vector2(0,0));
		}
	}
}
