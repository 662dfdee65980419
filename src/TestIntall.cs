/*
 * On start, copies resources under "Install/Levels" into "/Levels/" in persistent data.
 */
using UnityEngine;
using System.Xml.Serialization;

public class TestIntall : MonoBehaviour
{
	void Start ()
    {
        InstallManager.InstallFolderFromResource("Install/Levels", "/Levels/",".xml");
	}
}
