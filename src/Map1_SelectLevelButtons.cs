/*
 * Sets up a map's level-select screen and handles its buttons: stopping the music, going back, and
 * opening user-made levels.
 */
using UnityEngine;

public class Map1_SelectLevelButtons : MonoBehaviour
{
    public AutomaticLoopAudioController backgroundMusic;

    private void Awake()
    {
        GameSceneList.MapInformation[] maps = GameSceneList.mapsInformation;
        // The clamped ID is written back, so later code reading mapID gets an index inside the map
        // list.
        int mapID = Mathf.Max(0, Mathf.Min(GameGlobalEnviroment.mapID, maps.Length - 1));
        GameGlobalEnviroment.mapID = mapID;
        GameGlobalEnviroment.levelID = -1;
        
        string[] backgroundMusics = maps[mapID].backgroundMusics;
        // The music object is instantiated whenever the map has a music list, even an empty one.
        if (backgroundMusics != null)
            UniGOFunc.Instantiate(backgroundMusic.transform);
    }

    public void stopBackgroundMusic()
    {
        if (AutomaticLoopAudioController.instance != null)
        {
            AutomaticLoopAudioController.instance.destroyBackgroundMusic();
        }
    }

    public void backButton()
    {
        SceneSwitch.loadParentScene();
    }

    public void openUserMade()
    {
        GamePref.setPlayingMap(-1);
        UMSceneSwitch.toMenu();
    }
}
