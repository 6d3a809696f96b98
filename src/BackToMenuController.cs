/*
 * Button handlers that show an interstitial ad, then load the main or parent scene; Escape takes
 * the parent-scene path.
 */
using UnityEngine;

public class BackToMenuController : MonoBehaviour
{
    public void backToMainMenu()
    {
        GlobalFunction.showIntersitialAds();
        SceneSwitch.loadMainScene();
    }

    public void backToMapMenu()
    {
        GlobalFunction.showIntersitialAds();
        SceneSwitch.loadParentScene();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            backToMapMenu();
        }
    }
}
