/*
 * Copies text assets bundled in Resources into files under Unity's persistent data path, as raw
 * bytes with a ".gdf" extension.
 */
using UnityEngine;
using System.IO;

public class InstallManager
{
    public static void HasInstalled(string destinyPath)
    {
    }

    public static void InstallFileFromResource(string resourceFilePath,string destinyPath,string extension)
    {
        // The result is null if the resource is missing or is not a TextAsset.
        TextAsset bindata = Resources.Load(resourceFilePath) as TextAsset;
        Copy(bindata, destinyPath, extension);
    }

    public static void InstallFolderFromResource(string resourceFolderPath,string destinyPath,string extension)
    {
        // Loads every asset in the folder and copies each one as a TextAsset.
        var assets = Resources.LoadAll(resourceFolderPath);
        
        foreach(var asset in assets)
        {
            Copy(asset as TextAsset, destinyPath,extension);
        }
    }

    static void Copy(TextAsset asset, string destinyPath,string extension)
    {
        // Writes only when destinyPath, as passed in, is not an existing directory;
        // persistentDataPath is prepended after that check.
        if (!Directory.Exists(destinyPath))
        {
            destinyPath = Application.persistentDataPath + destinyPath;
            Directory.CreateDirectory(destinyPath);
            string savePath = destinyPath + "/" + asset.name + ".gdf";
            File.WriteAllBytes(savePath, asset.bytes);
        }
    }

}
