/*
 * Builds the file paths for saved level data. The folder is the device's persistent data path, or
 * the project's Assets folder plus Resources/PersistentDebugData in the Editor. The file name
 * swaps ".xml" for the ".gdf" extension, and a Resources path points to the bundled install copy.
 */
using System;
using UnityEngine;

public static class CoreLevelDef
{
    /// <summary>
    /// PERSISTENT_DATA_FOLDER
    /// Used to define the path where the game gonna write the .xml file on device
    /// In Editor/Debug DataPath will be used to get Assets/Resources/PersistentDebugData/
    /// </summary>
    public static string PERSISTENT_DATA_FOLDER
    {
        get 
        {
            // Application.isEditor is checked on every read, so the same build code writes into
            // the project in the Editor and into the persistent storage on a device.
            return UnityEngine.Application.isEditor ? 
                UnityEngine.Application.dataPath+PERSISTENT_DEBUG_DATA_PATH : UnityEngine.Application.persistentDataPath;
        }
    }

    public static string PERSISTENT_LEVEL_CONFIG_FOLDER
    {
        get
        {
            return PERSISTENT_DATA_FOLDER + LEVEL_CONFIG_FOLDER;
        }
    }

    public static string PERSISTENT_LEVEL_CONFIG_PATH
    {
        get
        {
            // On a device this gives persistentDataPath + "/LevelManager/LevelManager.gdf".
            return PERSISTENT_LEVEL_CONFIG_FOLDER + FILE_NAME.Replace(".xml",GAME_DATA_FILE);
        }
    }

    public static string PERSISTENT_INSTALL_CONFIG_PATH
    {
        get
        {
            // Puts the install copy under its own subfolder, e.g. persistentDataPath +
            // "/Install/LevelManager/LevelManager.gdf".
            return PERSISTENT_DATA_FOLDER+"/"+INSTALL_FOLDER+ FILE_NAME.Replace(".xml", GAME_DATA_FILE);
        }
    }

    public static string RESOURCE_INSTALL_PATH
    {
        // The extension is removed instead of swapped because Resources.Load takes paths without
        // extensions, giving "Install/LevelManager/LevelManager".
        get { return INSTALL_FOLDER+FILE_NAME.Replace(".xml", string.Empty);}
    }

    public static string PERSISTENT_DATA_PATH
    {
        get
        {
            // Built from the same three parts as PERSISTENT_LEVEL_CONFIG_PATH, so both return the
            // same string.
            return PERSISTENT_DATA_FOLDER + LEVEL_CONFIG_FOLDER + FILE_NAME.Replace(".xml",GAME_DATA_FILE);
        }
    }

    private const string LEVEL_CONFIG_FOLDER = "/LevelManager/";
    private const string FILE_NAME = "LevelManager.xml";
    private const string PERSISTENT_DEBUG_DATA_PATH = "/Resources/PersistentDebugData/";
    private const string INSTALL_FOLDER = "Install/LevelManager/";

    /// <summary>
    /// Game data Extension
    /// </summary>
    public const string GAME_DATA_FILE = ".gdf";    

}
