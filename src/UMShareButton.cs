/*
 * Hides its icon, creates the share panel on the upper canvas, captures the screen, and shows the
 * icon once capture ends; a click opens the panel.
 */
using UnityEngine;
using UnityEngine.UI;
public class UMShareButton : MonoBehaviour
{
    public UMShareAsk shareAskPanelPrefab;

    UMShareAsk shareAskpanel;

    Image icon;
    // Use this for initialization
    void Start ()
    {
        icon = GetComponent<Image>();
        icon.enabled = false;

        if (shareAskpanel == null)
        {
            shareAskpanel = UniGOFunc.Instantiate(shareAskPanelPrefab.transform, UniGOFunc.uppderCanvas().transform).GetComponent<UMShareAsk>();
        }

        // The coroutine runs on this button, so the panel hiding itself in its own Start does not
        // stop it.
        StartCoroutine(shareAskpanel.applyScreenShoot(screenCaptured));
    }

    void screenCaptured()
    {
        icon.enabled = true;
    }

    public void buttonClicked()
    {
        shareAskpanel.show();
    }
}
