using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts duration down in scaled time, shows the remaining fraction of maximumTime as the fill of
/// the Counter/Top image, and destroys its object at zero.
/// </summary>
public class TimelyDestroyObjectController : MonoBehaviour {
    public float duration;

    public float maximumTime;

    Image counter;

    void Awake()
    {
        counter = transform.Find("Counter/Top").GetComponent<Image>();
    }

    void Update()
    {
        counter.fillAmount = duration / maximumTime;

        if (Time.timeScale != 0)
        {
            duration -= Time.deltaTime;
        }

        if (duration <= 0) destroyMe();
    }

    void destroyMe()
    {
        Destroy(gameObject);
    }
}
