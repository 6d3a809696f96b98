/*
 * Flies a group of coin objects from one point to another with iTween, while pulling each child
 * coin in to the group's own origin. The controller hides its own object in Awake and shows it
 * again once an animation starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectedCoinController : MonoBehaviour
{
    void Awake()
    {
        gameObject.SetActive(false);
    }

    public void collectedCoinAnimation(Transform coinsTransform, Transform moveFrom, Transform moveTo, float childScale, float childDuration, float parentDuration, bool destroyOnComplete = false)
    {
        // Only iTween components on this controller's own object are removed; the tweens below are
        // added to coinsTransform and its children.
        iTween[] tws = GetComponents<iTween>();
        foreach (var tw in tws)
        {
            Destroy(tw);
        }
        
        // A zero-time MoveFrom puts the group at moveFrom before MoveTo carries it to moveTo over
        // parentDuration seconds.
        iTween.MoveFrom(coinsTransform.gameObject, moveFrom.position, 0);
        iTween.MoveTo(coinsTransform.gameObject, iTween.Hash(
                                "position", moveTo.position,
                                "easeType", "linear",
                                "time", parentDuration));

        coinsTransform.gameObject.SetActive(true);

        for (int n = 0; n < coinsTransform.childCount; n ++)
        {
            Transform child = coinsTransform.GetChild(n);
            
            // Local zero is the group's own origin, so over childDuration the coins close in on
            // one point while the group travels.
            iTween.MoveTo(child.gameObject, iTween.Hash(
                                    "position", new Vector3(0, 0, 0),
                                    "islocal", true,
                                    "easeType", "linear",
                                    "time", childDuration));
        }

        gameObject.SetActive(true);
        if (destroyOnComplete)
        {
            // The group is destroyed after parentDuration seconds, when its move to moveTo has run
            // its time.
            Destroy(coinsTransform.gameObject, parentDuration);
        }
    }
}
