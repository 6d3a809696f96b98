/*
 * On start, finds the scene's ItemPane and calls its show method.
 */
using UnityEngine;
using UnityEngine.Events;



public class GuideController : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        ItemPane itemPane = FindObjectOfType< ItemPane >();

        itemPane.show();
    }
}
