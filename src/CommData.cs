/*
 * Data shared by the catalogue tools.
 * key: the key of the downloaded model bundles (AESEncryption.AESDecrypt). It is a setting of the
 * installation, read from Assets/StreamingAssets/bundle.key; without that file it is null and no
 * bundle can be opened.
 * curSpecies: the catalogue category listed now. m_seleObject: the placed good a catalogue pick
 * replaces (none while null).
 * The *ID fields: the catalogue goods the worktop and sink panels start with.
 */
using System.IO;
using UnityEngine;

public static class CommData
{
    public static string key = ReadKey();

    public static string curSpecies;
    public static GameObject m_seleObject;

    public static int FrontWaterID = 6001;
    public static int BackWaterID = 6002;
    public static int ordinaryMaterialID = 6003;
    public static int WaterTapID = 6004;
    public static int WaterTankID = 6005;
    public static int KitchenHeadID = 6006;

    static string ReadKey()
    {
        string path = Path.Combine(Application.streamingAssetsPath, "bundle.key");
        return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
    }
}
