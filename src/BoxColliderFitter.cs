/*
 * Fits a BoxCollider2D, added if missing, to this object's RectTransform rectangle at Awake and on
 * every size change.
 */
using UnityEngine;

public class BoxColliderFitter : MonoBehaviour
{
    BoxCollider2D boxCollider;
    RectTransform rectTransform;

    void Awake()
    {
        boxCollider = GetComponent<BoxCollider2D>();
        if(boxCollider == null)
            boxCollider = gameObject.AddComponent<BoxCollider2D>();
        rectTransform = GetComponent<RectTransform>();
        updateSize();
    }

    void OnRectTransformDimensionsChange()
    {
        updateSize();
    }

    void updateSize()
    {
        if (boxCollider == null || rectTransform == null)
            return;
        // The rect's center is measured from the pivot, e.g. pivot (0,0) with size 100×50 gives
        // offset (50,25).
        boxCollider.offset = rectTransform.rect.center;
        boxCollider.size = rectTransform.rect.size;
    }
}
