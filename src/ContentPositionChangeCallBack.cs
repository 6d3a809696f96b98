using UnityEngine;
using UnityEngine.Events;

public class ContentPositionChangeCallBack : MonoBehaviour
{
    /// <summary>
    /// Fires onChange when localPosition differs from its value at Start or at the last call, up to
    /// callTimes times.
    /// </summary>
    Vector3 lastPosition;
    public UnityEvent onChange = new UnityEvent();
    public int callTimes = 1;

    void Start()
    {
        lastPosition = transform.localPosition;
    }

    void Update()
    {
        if (onChange == null)
        {
            Destroy(this);
        }
        
        // lastPosition is refreshed on each call, so each distinct move counts once against
        // callTimes.
        if (lastPosition != transform.localPosition)
        {
            lastPosition = transform.localPosition;
            if (onChange != null)
            {
                onChange.Invoke();
            }

            callTimes--;
            if (callTimes <= 0)
            {
                Destroy(this);
            }
        }
    }
}
