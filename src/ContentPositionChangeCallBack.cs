using UnityEngine;
using UnityEngine.Events;

public class ContentPositionChangeCallBack : MonoBehaviour
{
    /// <summary>
    /// Fires onChange when localPosition differs from its value at Start, up to callTimes times.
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
        
        // lastPosition is never refreshed. After the first move, every frame away from the start
        // position counts against callTimes.
        if (lastPosition != transform.localPosition)
        {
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
