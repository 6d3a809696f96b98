/*
 * Exposes backToMenu, which calls SceneSwitch.loadScene with arguments 0 and -1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

public class UMLevelSelectController : MonoBehaviour
{ 
    public void backToMenu()
    {
        SceneSwitch.loadScene(0, -1);
    }
}
