/*
 * On Start, hands target to a new GUIXMLBuilder's SetupGUI.
 */
using UnityEngine;




public class TestGUIXMLBuilder : MonoBehaviour
    {

	public GameObject target;

	// Use this for initialization
	public void Start ()
	    {
		GUIXMLBuilder gb = new GUIXMLBuilder();
		gb.SetupGUI(target);
	    }
    }
