using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a map button as locked or open and reacts to clicks. A map is open once the required map's
/// required level is passed and that map's total stars reach requireStar, or once the map was
/// pre-opened. Clicking a locked button shows unlockPanel, and clicking an open one loads the map.
/// </summary>
public class MapButtonController : MonoBehaviour
{
    public Transform unlockPanel;
    
    public int mapID;
    public int requireMapID;
    public int requireStar;
    public int requireLevel;

    void Start()
    {
        bool requireLevelPass = true;
        bool requireStarAchieved = true;
        // A negative requireMapID means no requirement, so both checks stay true.
        if (requireMapID >= 0)
        {
            requireLevelPass = isMapLevelPassed(requireMapID, requireLevel);
            requireStarAchieved = getMapStars(requireMapID) >= requireStar;
        }

        if (!requireLevelPass)
        {
            // When the required level is not passed, unlockPanel loses its Buttons group and keeps
            // only its other content.
            Destroy(unlockPanel.Find("Board/Content/Buttons").gameObject);
        }

        if ((requireLevelPass && requireStarAchieved) || isMapOpen(mapID))
        {
            transform.Find("Lock").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("Lock").gameObject.SetActive(true);
        }

        GetComponent<Button>().onClick.AddListener(buttonClicked);
    }

    void buttonClicked()
    {
        if (transform.Find("Lock").gameObject.activeSelf)
        {
            unlockPanel.gameObject.SetActive(true);
        }
        else
        {
            openMap(mapID);
        }
    }

    bool isMapOpen(int mapID)
    {
        return GamePref.isMapPreOpen(mapID);
    }

    bool isMapLevelPassed(int mapID, int levelID)
    {
        // A level counts as passed at zero stars or more, so negative values mark levels not
        // passed.
        return GamePref.getStarPerLevel(mapID, levelID) >= 0;
    }

    int getMapStars(int mapID)
    {
        GameSceneList.MapInformation[] information = GameSceneList.mapsInformation;
        GameSceneList.MapInformation curMapInformation = information[mapID];
        int sum = 0;

        for (int n = 0; n < curMapInformation.numberOfLevel; n ++)
        {
            int perLevel = GamePref.getStarPerLevel(mapID, n);
            // Negative per-level values are skipped so they do not lower the sum.
            if (perLevel > 0)
            {
                sum += perLevel;
            }
        }

        return sum;
    }

    public void setMapOpen(bool open)
    {
        Transform lockPanel = transform.Find("Lock");
        lockPanel.gameObject.SetActive(!open);
    }

    public void openMap(int mapID)
    {
        SceneSwitch.loadScene(mapID, -1);
    }
}
