/*
 * In the editor, each time this component's inspector values change, it keeps the direct children
 * that carry an UpdatePrefab component in step with the prefab that component returns. With
 * isActualizable on, a child that has no children yet gets one copy of its prefab placed over it.
 * With it off, that child's own children are queued for destruction. Placement copies the child's
 * position, rotation and anchors, and keeps the copy's size.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActualizationChildPrefabs : MonoBehaviour
{
    public bool isActualizable;
    void Start()
    {

    }

    void OnValidate()
    {
        if (!Application.isEditor)
            return;
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            var updatePrefab = child.GetComponent<UpdatePrefab>();
            if (updatePrefab != null)
            {
                // The child.childCount == 0 test stops repeated validations from stacking more
                // copies under a child that already has content.
                if (isActualizable)
                {
                    var prefab = updatePrefab.getPrefab();
                    if (prefab != null && child.childCount == 0)
                        genPrefab(child, prefab);
                }
                else
                    clearChild(child);
            }
        }
    }

    void genPrefab(Transform parent, Transform prefab)
    {
        var originTrans = parent;
        // The copy is created as a child of the marker child, at the marker's world position and
        // rotation.
        var newPrefab = UniGOFunc.Instantiate(prefab, originTrans.position, originTrans.rotation, parent);
        // UpdatePrefab components carried over from the prefab are removed from the copy.
        foreach (var t in newPrefab.GetComponents<UpdatePrefab>())
            Destroy(t);
        // The name joins prefab name and this object's name, e.g. prefab "Button" under object
        // "Menu" gives "[U] Button_Menu".
        newPrefab.name = "[U] " + prefab.name + "_" + name;
        newPrefab.localScale = new Vector3(1, 1, 1);
        newPrefab.SetSiblingIndex(originTrans.GetSiblingIndex());
        var srcRect = originTrans.GetComponent<RectTransform>();
        var destRect = newPrefab.GetComponent<RectTransform>();
        if (srcRect != null && destRect != null)
        {
            // The rect is read before the anchors change so the copy's original width and height
            // can be put back with the new anchors.
            var rectrange = destRect.rect;

            destRect.anchorMin = srcRect.anchorMin;
            destRect.anchorMax = srcRect.anchorMax;
            destRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rectrange.width);
            destRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rectrange.height);
            destRect.position = originTrans.position;
            var srcPivot = srcRect.pivot;
            var destPivot = destRect.pivot;
            // The copy is moved by the pivot difference scaled by its size, so its own pivot point
            // lands where the source's pivot sits. Example: copy pivot (0.5,0.5), source pivot
            // (0,0), width 100, scale 1: gap x 0.5 shifts it +50, putting its left edge at the
            // source's pivot.
            var gap = destPivot - srcPivot;
            var revRange = new Vector2(gap.x * destRect.rect.width * destRect.localScale.x, gap.y * destRect.rect.height * destRect.localScale.y);
            destRect.localPosition = new Vector2(destRect.localPosition.x + revRange.x, destRect.localPosition.y + revRange.y);
        }
    }

    void clearChild(Transform trans)
    {
        // Each coroutine holds its GameObject from the start, and destruction only happens after
        // the delay. So removing objects does not shift the indexes this loop still reads.
        for (int i = 0; i < trans.childCount; i++)
            StartCoroutine(Start(0.2f, trans.GetChild(i).gameObject));
    }

    /// <summary>
    /// This overload of Start is only called from clearChild. It waits the given delay and then
    /// destroys the object at once.
    /// </summary>
    IEnumerator Start(float delay, GameObject gameobject)
    {
        yield return new WaitForSeconds(delay);
        DestroyImmediate(gameobject);
    }
}
