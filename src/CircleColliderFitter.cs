using UnityEngine;

public class CircleColliderFitter : MonoBehaviour
{
    CircleCollider2D boxCollider;
    RectTransform rectTransform;

    void Awake()
    {
        boxCollider = GetComponent<CircleCollider2D>();
        if (boxCollider == null)
            boxCollider = gameObject.AddComponent<CircleCollider2D>();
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
        boxCollider.offset = rectTransform.rect.center;
        // Fits inside the shorter side. For example, a 100x60 rect gives a radius of 30.
        boxCollider.radius = Mathf.Min(rectTransform.rect.width, rectTransform.rect.height) / 2;
    }
}
