using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

// Workaround for Unity issue #935368 (https://fogbugz.unity3d.com/default.asp?935368_el17qrrhfu3j42ib)
// Mitigates a bug in Unity 5 where drag threshold is scaled improperly when using Canvas Scaler
public class UpdateDragThreshold : MonoBehaviour
{
    [SerializeField]
    private float referencePixelDrag = 8f;

    private void Start()
    {
        // Apply once at startup; later resizes run the same update.
        OnRectTransformDimensionsChange();
    }

    private void OnRectTransformDimensionsChange()
    {
        CanvasScaler cs = GetComponent<CanvasScaler>();

        // E.g. dpi 320, 100 pixels per unit, 8 gives 25.6, rounded to 26; dpi 0 gives 0.
        if (EventSystem.current != null && cs != null)
            EventSystem.current.pixelDragThreshold = Mathf.RoundToInt(Screen.dpi / cs.referencePixelsPerUnit * referencePixelDrag);
    }
}
