/*
 * One frame after this object's RectTransform changes, its scale, width, height and x/y position
 * are copied onto every listed canvas, and any inactive canvas is switched on. Start looks up each
 * canvas's RectTransform once, in array order, and the update coroutine then walks that cached
 * array.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CanvasWorldSpaceScaler : MonoBehaviour
{
    public Canvas[] canvas;
    RectTransform rectTransform;
    RectTransform[] canvasRectTransform;

    void Start()
    {
        // With no canvas array, canvasRectTransform stays null; the coroutine's canvas check keeps
        // it from being walked.
        if (canvas == null)
            return;
        rectTransform = transform.GetComponent<RectTransform>();
        canvasRectTransform = new RectTransform[canvas.Length];
        for (int i = 0; i < canvasRectTransform.Length; i++)
            canvasRectTransform[i] = canvas[i].GetComponent<RectTransform>();
    }

    void updateDimension(RectTransform canvasRectTransform)
    {
        // Each value is written only when it differs, which avoids needless layout changes.
        if (!isEqual(canvasRectTransform.localScale, rectTransform.localScale))
            canvasRectTransform.localScale = rectTransform.localScale;
        if (rectTransform.rect.width != canvasRectTransform.rect.width)
            canvasRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rectTransform.rect.width);
        if (canvasRectTransform.rect.height != rectTransform.rect.height)
            canvasRectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rectTransform.rect.height);
        if (!isEqual(canvasRectTransform.position, transform.position))
            canvasRectTransform.position = new Vector3(transform.position.x, transform.position.y, canvasRectTransform.position.z);
        if (!canvasRectTransform.gameObject.activeSelf)
            canvasRectTransform.gameObject.SetActive(true);
    }

    void OnRectTransformDimensionsChange()
    {
        // StartCoroutine needs an active object, so size changes while inactive are ignored.
        if (gameObject.activeSelf && gameObject.activeInHierarchy)
            StartCoroutine(updateDimension());
    }

    IEnumerator updateDimension()
    {
        yield return null;
        if (canvas != null)
            foreach (var canvasRect in canvasRectTransform)
                updateDimension(canvasRect);
    }

    /// <summary>
    /// Only x and y are compared, so (1,1,2) and (1,1,1) count as equal and a z-only scale change
    /// is not copied.
    /// </summary>
    bool isEqual(Vector3 vec1, Vector3 vec2)
    {
        return vec1.x == vec2.x && vec1.y == vec2.y;
    }
}
