/*
 * Holds the top bar's level name, animated score and four buttons behind a static Instance set in
 * Awake. SetScore tweens the _score property, whose setter reformats the score text on every tween
 * step. Awake also stores the bar's world position in the static FIXEDPOSITION.
 */
using System.Globalization;
using UnityEngine;
using Holoville.HOTween;

public class TopBar : MonoBehaviour 
{
	public static Vector3 FIXEDPOSITION;
	
    //buttons
    public PauseButton pauseButton;
    public RestartButton restartButton;
    public HelpButton helpButton;
    public TailZoomButton tailZoomButton;
    
    public exSpriteFont LevelNameField;
    public exSpriteFont ScoreField;
    
    private static TopBar _instance;
    
    private int _scr = 0;
    
    /// <summary>
    /// HOTween drives this property by name, so changing its name breaks SetScore.
    /// </summary>
    public int _score
    {
        set
        {
            _scr = value;
            UpdateScoreField();
        }
        
        get
        {
            return _scr;
        }
    }
    
    //getter for Singleton instance
    public static TopBar Instance
    {
        get
        {
            return _instance;
        }
    }
    
    void Awake ()
    {
        _instance = this;
	
		//fixed position used for scalable topbar
		TopBar.FIXEDPOSITION = gameObject.transform.position;
    }
    
    void Start ()
    {
        ScoreField.text = "0";
    }
    
    public void SetLevelName (string levelName)
    {
        LevelNameField.text = levelName;
        LevelNameField.Commit();
    }
    
    public void SetScore (int score)
    {
        // Over 0.2 seconds the displayed score counts up or down through the values between the
        // old and new score.
        HOTween.To(this,0.2f,new TweenParms().Prop("_score",score));
    }
    
    private void UpdateScoreField ()
    {
        // The "##,#" format gives 1234567 as "1,234,567" but gives an empty string for 0, which is
        // why zero is special-cased.
        ScoreField.text = _scr == 0 ? "0" : _scr.ToString("##,#",CultureInfo.GetCultureInfoByIetfLanguageTag("en-US"));
        ScoreField.Commit();
    }
    
    public void DisableButtons ()
    {
        pauseButton.Disable();
        restartButton.Disable();
        helpButton.Disable();
        tailZoomButton.Disable();
    }
    
    public void EnableButtons ()
    {
        pauseButton.Enable();
        restartButton.Enable();
        helpButton.Enable();
        tailZoomButton.Enable();
    }
}
