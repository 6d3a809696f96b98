/*
 * Invokes onChange each time the RectTransform's size changes, and removes itself after callTimes
 * calls, or at once if onChange is null.
 */
using UnityEngine;
using UnityEngine.Events;

public class ContentDimensionChangeCallBack : MonoBehaviour
{
    public UnityEvent onChange = new UnityEvent();
    public int callTimes = 1;

    void OnRectTransformDimensionsChange()
    {
        if (onChange == null)
        {
            Destroy(this);
            return;
        }
        onChange.Invoke();

        callTimes--;
        if (callTimes <= 0)
        {
            Destroy(this);
        }
    }
}
