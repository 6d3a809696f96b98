/*
 * Fits a CapsuleCollider2D, added if missing, to this object's RectTransform rectangle at Awake
 * and on every size change.
 */
using UnityEngine;

public class CapsuleColliderFitter : MonoBehaviour
{
    CapsuleCollider2D capsuleCollider;
    RectTransform rectTransform;

    void Awake()
    {
        capsuleCollider = GetComponent<CapsuleCollider2D>();
        if (capsuleCollider == null)
            capsuleCollider = gameObject.AddComponent<CapsuleCollider2D>();
        rectTransform = GetComponent<RectTransform>();
        updateSize();
    }

    void OnRectTransformDimensionsChange()
    {
        updateSize();
    }

    void updateSize()
    {
        if (capsuleCollider == null || rectTransform == null)
            return;
        // The capsule runs along the longer side, e.g. 200×50 gives Horizontal; a square gives
        // Vertical.
        if (rectTransform.rect.width > rectTransform.rect.height)
            capsuleCollider.direction = CapsuleDirection2D.Horizontal;
        else
            capsuleCollider.direction = CapsuleDirection2D.Vertical;
        capsuleCollider.offset = rectTransform.rect.center;
        capsuleCollider.size = rectTransform.rect.size;
    }
}
