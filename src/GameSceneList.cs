/*
 * Serves the map table, built on the first read of mapsInformation and then shared. Each
 * MapInformation gives a map's name, asset and scene names, level count and how many first levels
 * start open. It also resolves a level's scene and prefab: overrides added through addLevel win,
 * otherwise the map's defaults apply.
 */
using UnityEngine;
using System;

public class GameSceneList : MonoBehaviour
{
    private static MapInformation[] _mapsInformation;
    public static MapInformation[] mapsInformation
    {
        get {
            if (_mapsInformation == null)
            {
                _mapsInformation = initMapInformation();
            }
            return _mapsInformation;
        }
    }

    private static MapInformation[] initMapInformation()
    {
        string[] backgroundMusic = new string[] { "backgroundAudioMap1_1", "backgroundAudioMap1_2",
                                                      "backgroundAudioMap1_3", "backgroundAudioMap1_4" };
        // Arguments follow the constructor's order; the two numbers are numberOfLevel and
        // preOpenLevel, and all three maps hold the same track array.
        MapInformation[] mapsInformation = new MapInformation[]
        {
            new MapInformation("Map 1","Map1_Preview_Image" ,"Map1_Background_Sound" ,"Map1_Scene","Map1_Playing","Map1Level_",140,2,backgroundMusic),
            new MapInformation("Map 2","Map4_Preview_Image" ,"Map1_Background_Sound" ,"Map1_Scene","Map4_Playing","Map4Level_",106,2,backgroundMusic),
            new MapInformation("Map 3","Map3_Preview_Image" ,"Map1_Background_Sound" ,"Map1_Scene","Map3_Playing","Map3Level_",120,2,backgroundMusic)
        };

        return mapsInformation;
    }

    public class MapInformation
    {
        public string mapName, mapImage, mapSound, mapSceneName;
        private string levelSceneName, levelPrefabsPrefix;
        public int numberOfLevel, preOpenLevel;
        public string[] backgroundMusics;
        /// <summary>
        /// Starts empty, so every level uses the map defaults until addLevel adds overrides.
        /// </summary>
        private LevelInformation[] specialLevel = new LevelInformation[0];

        public MapInformation(string mapName, string mapImage, string mapSound, string mapSceneName,
                              string levelSceneName, string levelPrefabsPrefix, int numberOfLevel, int preOpenLevel,
                              string[] backgroundMusics = null)
        {
            this.mapName = mapName;
            this.mapImage = mapImage;
            this.mapSceneName = mapSceneName;
            this.mapSound = mapSound;
            this.levelSceneName = levelSceneName;
            this.levelPrefabsPrefix = levelPrefabsPrefix;
            this.numberOfLevel = numberOfLevel;
            this.preOpenLevel = preOpenLevel;
            this.backgroundMusics = backgroundMusics;
        }

        /// <summary>
        /// Grows the override array by the number of ids. naturalize lets one-based ids be given,
        /// so {5, 6} is stored as 4 and 5. Returns the map for chaining.
        /// </summary>
        public MapInformation addLevel(string levelPrefabName,string levelScene, int[] levelIDs, bool naturalize = false)
        {
            int count = specialLevel.Length;
            Array.Resize<LevelInformation>(ref specialLevel, specialLevel.Length + levelIDs.Length);
            for (int i = 0; i < levelIDs.Length; i++)
            {
                specialLevel[count + i] = new LevelInformation(levelScene, levelPrefabName, levelIDs[i] + (naturalize ? -1 : 0));
            }

            return this;
        }

        /// <summary>
        /// The scene comes from the override when one exists; otherwise every level of the map
        /// shares levelSceneName.
        /// </summary>
        public string getLevelScene(int levelID)
        {
            LevelInformation level = getLevelbyID(levelID);
            if (level != null)
                return level.levelScene;
            else
                return this.levelSceneName;
        }

        public string getLevelPrefab(int levelID)
        {
            LevelInformation level = getLevelbyID(levelID);
            // Both paths append the one-based number, so level 0 of the first map gives
            // "Map1Level_1"; an override changes only the prefix.
            if (level != null)
                return level.levelPrefabPrefix + (levelID + 1);
            else
                return this.levelPrefabsPrefix + (levelID + 1);
        }

        private LevelInformation getLevelbyID(int levelID)
        {
            // Linear scan in insertion order, so with duplicate ids the earliest addLevel wins;
            // null means no override.
            for (int i = 0; i < specialLevel.Length; i++)
            {
                if (specialLevel[i].levelID == levelID)
                    return specialLevel[i];
            }
            return null;
        }
    }

    public class LevelInformation
    {
        public string levelScene, levelPrefabPrefix;
        public int levelID;

        public LevelInformation(string levelScene ,string levelPrefabPrefix, int levelID)
        {
            this.levelScene = levelScene;
            this.levelPrefabPrefix = levelPrefabPrefix;
            this.levelID = levelID;
        }
    }
}
