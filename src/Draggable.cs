/*
 * While the component is enabled, dragging with the mouse moves the object to the cursor's world
 * position through the main camera.
 */
using UnityEngine;

public class Draggable : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

    void OnMouseDown()
    {
        if (!enabled)
            return;
    }

    void OnMouseDrag()
    {
        if (!enabled)
            return;
        // Assigning through a Vector2 drops the z value, so the object ends up at z = 0.
        Vector2 tempCursor = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        transform.position = tempCursor;
    }

    void OnMouseUp()
    {
        if (!enabled)
            return;
    }
}
