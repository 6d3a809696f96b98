/*
 * Button handler that goes back to the start menu scene.
 */
using UnityEngine;

public class MapsMenuButtonController : MonoBehaviour {


    public void backButton () {
        SceneSwitch.loadStartScene();
    }

}
