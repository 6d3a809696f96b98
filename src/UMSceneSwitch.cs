/*
 * Handles scene changes for user-made levels. currentID is the level ID that the editor and
 * simulation scenes share. Each route puts a loading overlay on the upper canvas before LoadScene,
 * and ads are shown for the menu but hidden for play and editing. loadLevel marks the level as
 * last played and records whether it runs as official.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class UMSceneSwitch
{
    public static int currentID;

    public static void toMenu()
    {
        GameGlobalEnviroment.mapID = -1;
        GameGlobalEnviroment.levelID = -1;

        addLoadingText();

        GlobalFunction.showAds(true);

        UnityEngine.SceneManagement.SceneManager.LoadScene( "UMLevelSelect");
        
    }



    public static void loadLevel(int levelID, bool useOffical)
    {
        GlobalFunction.showAds(false);

        currentID = levelID;

        UMPref.setLastPlayLevel(currentID);

        UMLevelInitializer.useOffical = useOffical;

        addLoadingText();

        UnityEngine.SceneManagement.SceneManager.LoadScene("UMSimulation");
    }

    public static void nextLevel()
    {
        loadLevel( currentID+1, true);
    }
    
    public static void loadEditor(int levelID)
    {
        currentID = levelID;

        // Stores numberOfLevel as last played, the index the level list gives its create-new slot,
        // so the list centers there next time.
        UMPref.setLastPlayLevel(UMPref.numberOfLevel());

        addLoadingText();

        GlobalFunction.showAds(false);

        UnityEngine.SceneManagement.SceneManager.LoadScene("UMEditor");
    }

    public static void addLoadingText()
    {

        Transform loadingPrefab = Resources.Load("Loading", typeof(Transform)) as Transform;

        Canvas uppderCanvas = UniGOFunc.uppderCanvas();

        UniGOFunc.Instantiate(loadingPrefab, uppderCanvas.transform);
    }
}
