/*
 * Fits a CircleCollider2D, added if missing, to this object's RectTransform at Awake and on every
 * size change.
 */
using UnityEngine;

public class CircleColliderFitter : MonoBehaviour
{
    CircleCollider2D circleCollider;
    RectTransform rectTransform;

    void Awake()
    {
        circleCollider = GetComponent<CircleCollider2D>();
        if (circleCollider == null)
            circleCollider = gameObject.AddComponent<CircleCollider2D>();
        rectTransform = GetComponent<RectTransform>();
        updateSize();
    }

    void OnRectTransformDimensionsChange()
    {
        updateSize();
    }

    void updateSize()
    {
        if (circleCollider == null || rectTransform == null)
            return;
        circleCollider.offset = rectTransform.rect.center;
        // Half the shorter side keeps the circle inside the rect, e.g. 100×60 gives radius 30.
        circleCollider.radius = Mathf.Min(rectTransform.rect.width, rectTransform.rect.height) / 2;
    }
}
