/*
 * Sets this object's Text to the current map's name, clamping the stored map ID into the list's
 * range.
 */
using UnityEngine;
using UnityEngine.UI;

public class Map1Scene_TitleController : MonoBehaviour
{
    void Start()
    {
        GameSceneList.MapInformation[] maps = GameSceneList.mapsInformation;
        int mapID = Mathf.Max(0, Mathf.Min(GameGlobalEnviroment.mapID, maps.Length - 1));

        GetComponent<Text>().text = maps[mapID].mapName;
    }
}
