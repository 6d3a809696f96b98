using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the map selection scroll view. Once layout sizes the tile of the last played map, the
/// content is shifted so that tile sits at the view's horizontal center. It also loads maps,
/// pre-opens a map in exchange for coins and switches to user-made maps.
/// </summary>
public class MapsPanelController : MonoBehaviour
{
    ScrollRect scrollRect;

    Transform lastPlayLevel;

    void Start()
    {
        scrollRect = GetComponent<ScrollRect>();

        // The playing map index is clamped to the content's children, e.g. -1 picks the first
        // child, and 9 with 5 children picks the last.
        lastPlayLevel = scrollRect.content.GetChild(Mathf.Max(Mathf.Min(GamePref.getPlayingMap(), scrollRect.content.childCount-1), 0));
        // The callback runs once, on the tile's first size change, and then removes itself.
        lastPlayLevel.gameObject.AddComponent<ContentDimensionChangeCallBack>().onChange.AddListener(() =>
        {
            levelPositionChange();
        });
    }
    
    void levelPositionChange()
    {
        Vector2 canvasMid = getMidPosition(scrollRect.transform.GetComponent<RectTransform>());
        Vector2 levelMid = getMidPosition(lastPlayLevel.GetComponent<RectTransform>());

        // Only x is shifted, by the world-space gap between the two centers.
        scrollRect.content.Translate(new Vector3(canvasMid.x - levelMid.x, 0, 0));
    }

    Vector2 getMidPosition(RectTransform transform)
    {
        return transform.TransformPoint(transform.rect.min + (transform.rect.max - transform.rect.min) / 2);
    }

    public void openMap(int mapID)
    {
        SceneSwitch.loadScene(mapID, -1);
    }

    public void preOpenMap(string mapidandcost)
    {
        // The argument has the form mapID_cost, e.g. 3_500 pre-opens map 3 for 500 coins.
        string[] pars = mapidandcost.Split('_');
        int mapID = int.Parse(pars[0]);
        int cost = int.Parse(pars[1]);

        CoinBoardController coinBoard = FindObjectOfType<CoinBoardController>();
        // Without enough coins nothing is spent, and the coin board shakes if one is present.
        if (GamePref.getCoin() < cost)
        {
            if (coinBoard != null)
            {
                iTween.ShakePosition(coinBoard.gameObject, new Vector2(8, 8), 0.5f);
            }
            return;
        }
        else
        {
            GamePref.setMapPreOpen(mapID);
            GamePref.addCoin(-cost);
            openMap(mapID);
        }
    }

    public void openUserMade()
    {
        GamePref.setPlayingMap(-1);
        UMSceneSwitch.toMenu();
    }
}
