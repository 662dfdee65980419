/*
 * Detects taps on this object by casting a ray from the orthographic camera through the input
 * point against the object's own collider. LateUpdate polls input every frame through
 * UpdateInputData. A single touch in its Began phase fires TapAction, and in debug mode a mouse
 * press does the same. TapAction is virtual, so subclasses can add behaviour, while the base
 * version plays the attached ButtonAnimation if one exists.
 */
using UnityEngine;

/// <summary> Generalized button class. Detects taps by raycasting against its collider.
/// </summary>
public class TapButton : MonoBehaviour 
{
    public exAtlas InterfaceAtlas;
    
    private bool debug = false;
    
    private bool _hasInputActive;
    private Vector3 _inputPosition = Vector3.zero;
    private TouchPhase _touchPhase = TouchPhase.Ended;
    private Ray _ray;
    
    private Camera _cam;
    
    private exSprite _sprite;
    
    private ButtonAnimation _animation;
    
    void Awake ()
    {
        _cam = GameObject.FindGameObjectWithTag(CameraType.ORTHOGRAPHIC).camera;
        _animation = gameObject.GetComponent<ButtonAnimation>();
        _sprite = gameObject.GetComponent<exSprite>();
    }
    
    public exSprite Sprite
    {
        get
        {
            return _sprite;
        }
    }
    
    //Begin
    void LateUpdate ()
    {
        UpdateInputData();
    }
    
    private void UpdateInputData ()
    {
        //do nothing if button has no collider
        if(!gameObject.collider)
        {
            return;
        }
        
        if(debug)
        {
            // Mouse input is used only when no touches are present.
            if((Input.GetMouseButtonDown(0))
                && (Input.touchCount == 0))
            {
                _inputPosition = Input.mousePosition;
                _hasInputActive = true;
            }else{
                _hasInputActive = false;
            }
        }else if(Input.touchCount == 1)
        {
            _touchPhase = Input.GetTouch(0).phase;
            // A touch counts as active in the Began, Moved and Stationary phases.
            _hasInputActive = _touchPhase != TouchPhase.Canceled && !(_touchPhase == TouchPhase.Ended);
            _inputPosition = Input.GetTouch(0).position;
        }else{
            _hasInputActive = false;
            _touchPhase = TouchPhase.Ended;
        }

        if(_hasInputActive)
        {
            _ray = _cam.ScreenPointToRay(_inputPosition);
            RaycastHit hit;
            // The ray length is the orthographic camera's far clip distance.
            if(gameObject.collider.Raycast(_ray, out hit, Global.OrthographicCamera.far))
            {
                // Requiring Began makes a held finger fire once rather than every frame.
                if((_touchPhase == TouchPhase.Began && gameObject.GetComponent<TapButton>()) || debug)
                {
                    TapAction();
                    _hasInputActive = false;
                }
            }
        }
    }
    
    public virtual void TapAction ()
    {
        if (this._animation)
        {
            this._animation.UseExSpriteScaleOptimization = true;
            this._animation.PlayAnimation();
        }
    }
}
