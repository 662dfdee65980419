/*
 * Provides an on-screen debug text line shown only when the static DEBUG flag is set. Start
 * creates the GUIText, and the Message setter pushes text to it.
 */
using UnityEngine;

public class DebugManager : MonoBehaviour
{
    public static bool DEBUG = false;
    
    static private GUIText _debugField;
    static private string _message = string.Empty;
	
    // Use this for initialization
	void Start ()
    {
        // DEBUG is read only here, so turning it on after Start never creates the field.
        if(DEBUG)
        {
            _debugField = gameObject.AddComponent<GUIText>();
            _debugField.transform.position = new Vector3(0,0.01f,0);
            _debugField.alignment = TextAlignment.Center;
            _debugField.anchor = TextAnchor.UpperCenter;
            _debugField.fontSize = 11;
        }
	}
    
    static public string Message
    {
        get
        {
            return _message;
        }
        set
        {
            // The message is always stored, even when no field exists to show it.
            _message = value;
            if(DEBUG && _debugField)
            {
                _debugField.text = _message;
                
                //tweak debugfield position - centered horizontally
                _debugField.transform.position = new Vector3(0.5f,0.95f,0f);
            }
        }
    }
}
