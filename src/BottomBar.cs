/*
 * Shows a level title in a bottom bar that pops up from off screen and later slides back down.
 * Awake records the bar's on-screen position, derives a hidden position 150 units lower and parks
 * the bar there. SetLevelTitle fills the text and always tweens up from the hidden pose, while
 * HideLevelTitle tweens back down after a pause. The private _visible flag links the two calls, so
 * a hide only runs after a show.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Holoville.HOTween;

public class BottomBar : MonoBehaviour 
{
    //exSprite component
    public exSpriteFont levelTitle;
	
    /// <summary>
    /// Hidden scale is 20% taller on y, so the bar squashes back to normal height as it rises.
    /// </summary>
    private Vector3 _visibleScale = new Vector3(1.0f, 1f, 1f);
    private Vector3 _hiddenScale = new Vector3(1.0f, 1.2f, 1f);
    private Vector3 _visiblePosition;
    private Vector3 _hiddenPosition;
	
    private bool _visible;
	
	private string _ct;
    
    private static BottomBar _instance;
    
    //getter for Singleton instance
    public static BottomBar Instance
    {
        get
        {
            return _instance;
        }
    }

    void Awake ()
    {
        //allow multiline titles
        levelTitle.useMultiline = true;
        
        //initial positioning
        this._visiblePosition = this.transform.position;
        this._hiddenPosition = this._visiblePosition;
        // With the bar at y = 200, the hidden position is y = 50.
        this._hiddenPosition.y -= 150;
		
        //keep it hidden
        this.transform.position = this._hiddenPosition;
        this._visible = false;
        
        _instance = this;
    }
    
    public void SetLevelTitle (string title)
    {
        //unescape the title text
        this.levelTitle.text = Regex.Unescape(title);
				
        this.levelTitle.Commit();
        
        //tween it
        HOTween.Kill(transform);
        
        // Resetting to the hidden pose first makes every show start from the same place, even if a
        // hide tween was cut off halfway.
        this.transform.localScale = _hiddenScale;
        this.transform.position = _hiddenPosition;
		
        //show level title
        this._visible = true;
		
        // EaseOutElastic overshoots and settles, giving the pop-up bounce.
        TweenParms parms = new TweenParms().
            Prop("localScale", _visibleScale).
            Prop("position", _visiblePosition).
            Ease(EaseType.EaseOutElastic);
        
        HOTween.To(this.transform,1.0f,parms);
    }
    
    public void HideLevelTitle ()
    {
        // Skipping when not visible keeps repeated hide calls from restarting the tween.
        if(this._visible)
        {
            this._visible = false;
            
            //hide bottom bar with a tween
            TweenParms parms = new TweenParms().
                Prop("localScale", _hiddenScale).
                Delay(3.0f).
                Prop("position", _hiddenPosition).
                Ease(EaseType.EaseInBack);
            
            HOTween.To(this.transform,1.0f,parms);
        }
    }
}
