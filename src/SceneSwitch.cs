/*
 * Turns the global map and level indices into a scene to load and records progress before loading
 * it. A negative level index means the map's own scene, and a negative map index means the maps
 * menu. loadParentScene, loadMainScene and loadNextLevel only change those indices and then call
 * loadScene. Every load restores the gravity captured on the first load and adds a loading
 * overlay. isLevelAvailable decides which levels are open from the saved stars of each level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public static class SceneSwitch {

    /// <summary>
    /// NaN marks that no gravity has been captured yet. recoverGravity fills it from
    /// Physics2D.gravity once, and every later load resets gravity to that value.
    /// </summary>
    public static Vector2 standardGravity = new Vector2(float.NaN, float.NaN);

    public static string startScene = "StartMenu";
    public static string mapsScene = "MapsMenu";
    public static void loadScene(int mapID,int levelID){
        GameGlobalEnviroment.mapID = mapID;
        GameGlobalEnviroment.levelID = levelID;
        loadScene();
    }

    public static void loadScene(){
        recoverGravity();

        string sceneLoad = string.Empty;

        bool isAdsScene = false;

        GameSceneList.MapInformation[] mapInfos = GameSceneList.mapsInformation;

        if(GameGlobalEnviroment.mapID >= 0 ){
            // An index above range is clamped to the last map; for example, mapID 9 with 4 maps
            // becomes 3.
            GameGlobalEnviroment.mapID = Mathf.Min(mapInfos.Length-1,GameGlobalEnviroment.mapID);
            if(GameGlobalEnviroment.levelID >= 0){
                // Levels clamp the same way. For example, levelID 10 in a 10-level map loads level
                // 9, so loadNextLevel past the end replays the last level.
                GameGlobalEnviroment.levelID = Mathf.Min(mapInfos[GameGlobalEnviroment.mapID].numberOfLevel-1,GameGlobalEnviroment.levelID);
                sceneLoad = mapInfos[GameGlobalEnviroment.mapID].getLevelScene(GameGlobalEnviroment.levelID);
                isAdsScene = false;
            }else{
                sceneLoad = mapInfos[GameGlobalEnviroment.mapID].mapSceneName;
                // Ads are requested for map and menu scenes but not for level scenes.
                isAdsScene = true;
            }
        }else{  
            sceneLoad = mapsScene;
            isAdsScene = true;
        }


        // set play map level 
        if(GameGlobalEnviroment.levelID >= 0 && GameGlobalEnviroment.mapID >= 0){
            // The clamped indices are the ones saved, so the stored progress names an existing
            // level.
            GamePref.setMapPlayingLevel(GameGlobalEnviroment.mapID,GameGlobalEnviroment.levelID);
        }else if(GameGlobalEnviroment.mapID >= 0){
            GamePref.setPlayingMap(GameGlobalEnviroment.mapID);
        }

        addLoadingText();
        Debug.Log("LoadScene "+GameGlobalEnviroment.mapID+"_"+GameGlobalEnviroment.levelID+"_"+sceneLoad);
        // Any time scale left from the current scene is reset to 1 before the next one loads.
        Time.timeScale = 1;
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        // LoadScene finishes on the next frame, so showAds and the frame-rate change below still
        // run while the current scene is loaded.
        SceneManager.LoadScene (sceneLoad);
        GlobalFunction.showAds(isAdsScene);

        // force target fram rate
        Application.targetFrameRate = 60;
    }

    private static void recoverGravity(){
        if(float.IsNaN(standardGravity.x)){
            standardGravity = new Vector2(Physics2D.gravity.x,Physics2D.gravity.y);
        }
        Physics2D.gravity = standardGravity;
    }

    public static  void addLoadingText(){
        Transform preload = Resources.Load("Loading", typeof (Transform)) as Transform;
        Canvas uppderCanvas = UniGOFunc.uppderCanvas();
        UniGOFunc.Instantiate(preload,uppderCanvas.transform);
    }

    public static void loadParentScene(){
        // load map or start menu
        if(GameGlobalEnviroment.levelID >= 0){
            GameGlobalEnviroment.levelID = -1;
        }else if(GameGlobalEnviroment.mapID >= 0){
            GameGlobalEnviroment.mapID = -1;
        }
        loadScene();
    }

    public static void loadMainScene(){
        GameGlobalEnviroment.mapID = -1;
        GameGlobalEnviroment.levelID = -1;
        loadScene();
    }

    public static void loadNextLevel(){
        GameGlobalEnviroment.levelID++;
        loadScene();
    }

    public static bool isNextLevelAvailable(){
        if(!UniversalFunc.isBeetween(GameGlobalEnviroment.mapID,0f,GameSceneList.mapsInformation.Length)){
            return false;
        }

        return isLevelAvailable(GameGlobalEnviroment.mapID,GameGlobalEnviroment.levelID+1);
    }

    /// <summary>
    /// Walks the map's levels in order, tracking the previous level's stars, where -1 means not
    /// played, and mapID must be a valid index. Levels before preOpenLevel are open. At the first
    /// unplayed level at or past preOpenLevel whose predecessor is also unplayed, enable turns off.
    /// From there a level is open if it has stars, or if its predecessor has stars and no earlier
    /// level was closed. Example: preOpenLevel 1 and stars [2, -1, -1] give level 0 open, level 1
    /// open, and level 2 closed.
    /// </summary>
    public static bool isLevelAvailable(int mapID,int levelID){
        GameSceneList.MapInformation mapInfo = GameSceneList.mapsInformation[mapID];
        int befStarCount = -1;
        bool enable = true;
        bool mayBreakAchivement = true;
        for(int l = 0;l < mapInfo.numberOfLevel;l++){
            int levelStar = GamePref.getStarPerLevel(mapID,l);
            // << Enable definition
            if(enable && levelStar < 0 && befStarCount < 0 && l >= mapInfo.preOpenLevel){
                enable = false;
            }
            
            bool isAvailable = enable || levelStar != -1 || (mayBreakAchivement && befStarCount >= 0);
            if(!isAvailable){
                mayBreakAchivement = false;
            }
            // >>

            if(isAvailable){
                if(l == levelID){
                    return true;
                }
            }


            befStarCount = levelStar;
        }

        return false;
    }

    /// <summary>
    /// Skips loadScene, so the global indices, saved progress, ads and frame rate are left
    /// untouched.
    /// </summary>
    public static void loadStartScene(){
        recoverGravity();
        addLoadingText();
        SceneManager.LoadScene (startScene);
    }


    public static void reloadCurrentScene() {
        recoverGravity();
        addLoadingText();
        // Reloads the active scene by build index in single mode, which replaces all loaded
        // scenes.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex, LoadSceneMode.Single);
    }

}
