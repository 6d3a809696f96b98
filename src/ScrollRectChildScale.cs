using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scales each scroll child by its horizontal distance from the viewport centre. Children near the
/// centre stay at 1 and children far away shrink to scaleTo.
/// </summary>
public class ScrollRectChildScale : MonoBehaviour {
    ScrollRect scrollRect;
    RectTransform rectTransform;

    public float scaleTo = 0.5f;

    public float startScale = 0.5f;
    public float endScale = 1;
    float scaleFrom = 1;
	void Start () {
        scrollRect = GetComponent<ScrollRect>();
        scrollRect.onValueChanged.AddListener((a) =>
        {
            valueChanged();
        });
        rectTransform = GetComponent<RectTransform>();

        
        for (int n = 0; n < scrollRect.content.childCount; n ++)
        {
            RectTransform child = scrollRect.content.GetChild(n).GetComponent<RectTransform>();
            // Each child rescales when its size changes, so the first layout pass sets the scales
            // before any scrolling.
            var callBack = child.gameObject.AddComponent<ContentDimensionChangeCallBack>();
            callBack.onChange.AddListener(() =>
            {
                valueChanged();
            });
        }
    }
    
    void valueChanged()
    {
        Vector2 myMid = getMid(rectTransform);
        
        for (int n = 0; n < scrollRect.content.childCount; n ++)
        {
            RectTransform child = scrollRect.content.GetChild(n).GetComponent<RectTransform>();
            Vector2 childMid = getMid(child);
            Vector2 offset = myMid - childMid;
            // Distance is measured against a quarter of the viewport width.
            float scale = getScale(offset.x, rectTransform.rect.width / 4);
            child.localScale = new Vector3(scale, scale, scale);
        }
    }

    Vector2 getMid(RectTransform rectTransform)
    {
        return rectTransform.TransformPoint((rectTransform.rect.max + rectTransform.rect.min) / 2);
    }

    /// <summary>
    /// startScale and endScale are fractions of referenceDistance. Up to startScale gives 1, at or
    /// past endScale gives scaleTo, and values between are linear. With the defaults and
    /// referenceDistance 100, distance 75 gives t = 0.5 and scale 0.75.
    /// </summary>
    public float  getScale (float _distanceX, float referenceDistance) {
		float distanceX = Mathf.Abs (_distanceX);

		float percentage = distanceX / referenceDistance;

		if (percentage <= startScale) {
			return scaleFrom;
		} else if (percentage >= endScale) {
			return scaleTo;
		}

		float t = (distanceX - (startScale * referenceDistance)) / ((endScale - startScale) * referenceDistance);

		return scaleFrom + (scaleTo-scaleFrom) * t;
	}
}
