using System;
using UnityEngine;

/// <summary>
/// A falling nut that speeds up each frame and jumps back to the top when it passes the bottom.
/// </summary>
public class NutParticle : MonoBehaviour 
{
    public const string TAG = "NutParticle";
    
    public Vector3 PosSpeed = new Vector3(0, -0.4f, 0);
    public Vector3 RotSpeed = new Vector3(0, 0, 0.3f);
    
    public exAtlas nutParticlesAtlas;
	
    private exSprite _spr;
    private Vector3 _startPos;
    private Vector3 _pos;
    private Vector3 _rot;
    private Vector3 _posVelocity;
    private Vector3 _rotVelocity;
	
	private bool _destroy = false;
    
    public void Kill ()
    {
        _destroy = true;
    }
	
    //Initialize
    void Start ()
    {
        //get sprite reference
        _spr = gameObject.GetComponent<exSprite>();
        
        //set the render camera
        _spr.renderCamera = GameObject.FindGameObjectWithTag(CameraType.ORTHOGRAPHIC).camera;
        
        //pick a random sprite from the nuts atlas
        int index = ItemsManager.Instance.nutsAtlas.GetIndexByName(
            ItemTypes.GOODTYPES[UnityEngine.Random.Range(0,ItemTypes.GOODTYPES.Length)].ToString());
        
        _spr.SetSprite(ItemsManager.Instance.nutsAtlas, index);
        
        //scale sprite to half its size
        _spr.width *= 0.5f;
        _spr.height *= 0.5f;
        
        // set its local position to perform an intro animation
        transform.localPosition = new Vector3(UnityEngine.Random.Range(-30f,30f), 0, 0);
        
        // set its local rotation to perform an intro animation
        transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range (0f, 360f));
        
        //keep starting position
        _startPos = transform.localPosition;
        
        //save current position and rotation
        _pos = _startPos;
        // The rotation is kept as accumulated Euler angles and written out each frame, never read
        // back.
        _rot = transform.localRotation.eulerAngles;
    }
    
    // Update is called once per frame
    void LateUpdate ()
    {
        //check if object has passed the end position.
        //if it has, it will then be repositioned in the starting position
        if(transform.localPosition.y < -730f)
        {
            // A nut marked by Kill is destroyed only here, once it has fallen past the bottom.
            if(_destroy)
            {
                Destroy(gameObject);
                return;
            }else{
                
                //stop it
                _posVelocity = Vector3.zero;
                _rotVelocity = Vector3.zero;
                
                //notify the generator that a particle reached the end
                transform.parent.GetComponent<NutGenerator>().LimitAchieved = true;
                
                //if destroy is not set, set new x and rotation values
                _startPos.x = UnityEngine.Random.Range(-30f,30f);
                transform.localPosition = _startPos;
                
                // set its local rotation to perform an intro animation
                transform.localEulerAngles = new Vector3(0, 0, UnityEngine.Random.Range (0f, 360f));
                
                //save current position and rotation
                _pos = _startPos;
                _rot = transform.localRotation.eulerAngles;
                return;
            }
        }
        
        //accelerate position and rotation
        _posVelocity += PosSpeed;
        _pos += _posVelocity;
        _rotVelocity += RotSpeed;
        _rot += _rotVelocity;

        transform.localPosition = _pos;
        transform.localEulerAngles = _rot;
    }
}
