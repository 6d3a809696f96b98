using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gives its button a short scale bounce on every click.
/// </summary>
public class ButtonLurchController : MonoBehaviour
{
    private Vector3 scale;

    void Start()
    {
        scale = transform.localScale;
        GetComponent<Button>().onClick.AddListener(lurch);
    }

    void lurch()
    {
        // A click during a bounce starts again from the resting scale, so the bounce cannot drift.
        transform.localScale = scale;
        iTween.ScaleFrom(gameObject, iTween.Hash("x", 1.2f * scale.x, "y", 1.2f * scale.y, "time", 0.2f));
    }
}
