/*
 * Keeps one child of a horizontal scroll rect's content at the viewport center, moving the content
 * with iTween. The Right and Left buttons step one child either way. A finished drag turns the
 * release speed into a travel distance and centres the child that this travel would reach. Start
 * wires up the scroll rect, drag relay and buttons, so it must run before any move.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectButtonController : MonoBehaviour
{
    public ScrollRect scrollRect;
    public int clampIndex;
    public float slowDownSpeed = 13000;
    public float buttonMoveTime = 0.25f;
    public float dragStandardSpeed = 2500;
    public float dragMaximumTime = 0.8f;

    ScrollRectDrag dragListener;
    Button next, back;

    void Start()
    {
        if (scrollRect == null)
        {
            // Without an assigned scroll rect, this object or its nearest ancestor holding a
            // ScrollRect is used.
            scrollRect = UniGOFunc.getParent(transform, typeof(ScrollRect)).GetComponent<ScrollRect>();
        }

        dragListener = scrollRect.GetComponent<ScrollRectDrag>();

        if (dragListener == null)
        {
            dragListener = scrollRect.gameObject.AddComponent<ScrollRectDrag>();
        }

        dragListener.onBeginDrag.AddListener(() => onBeginDrag());
        dragListener.onEndDrag.AddListener(() => onEndDrag());

        next = transform.Find("Right").GetComponent<Button>();
        back = transform.Find("Left").GetComponent<Button>();

        next.onClick.AddListener(() => nextContent(1));
        back.onClick.AddListener(() => nextContent(-1));
    }

    public RectTransform getMidChild()
    {
        return getChild(0);
    }

    /// <summary>
    /// Finds the child whose center x lies nearest the viewport center plus deviation; child 0
    /// seeds the search, and null is returned when content has no children.
    /// </summary>
    public RectTransform getChild(float deviation)
    {
        Vector2 center = getCenterPosition();
        float nearest = 0;
        RectTransform nearestChild = null;

        for (int i = 0; i < scrollRect.content.childCount; i++)
        {
            RectTransform child = scrollRect.content.GetChild(i).GetComponent<RectTransform>();
            Vector2 childPos = getMidPosition(child);
            float distance = (center - childPos).x + deviation;

            if (i == 0 || Mathf.Abs(distance) < nearest)
            {
                nearest = Mathf.Abs(distance);
                nearestChild = child;
            }
        }
        return nearestChild;
    }

    int childID(RectTransform child)
    {
        for (int i = 0; i < scrollRect.content.childCount; i++)
        {
            if (scrollRect.content.GetChild(i) == child.transform)
            {
                return i;
            }
        }
        return -1;
    }

    public void setMidChild(int _id, float duration)
    {
        // Clamped so that clampIndex children stay on each side: with 5 children and clampIndex 1,
        // ids 0 and 4 become 1 and 3.
        int id = Mathf.Min(Mathf.Max(0, _id), scrollRect.content.childCount);

        if (id < clampIndex)
        {
            id = clampIndex;
        }
        else if (scrollRect.content.childCount - 1 - id < clampIndex)
        {
            id = scrollRect.content.childCount - clampIndex - 1;
        }

        scrollRect.StopMovement();
        stopiTween();

        RectTransform nextChild = scrollRect.content.GetChild(id).GetComponent<RectTransform>();
        Vector2 center = getCenterPosition();
        Vector2 nextMidChildPosition = getMidPosition(nextChild);
        // The tween is relative, shifting content by the x gap between the viewport center and the
        // chosen child's center.
        float distence = (center - nextMidChildPosition).x;

        iTween.MoveBy(scrollRect.content.gameObject, iTween.Hash("x", distence, "easeType", "easeOutExpo", "time", duration));
    }

    public void nextContent(int plus)
    {
        // Steps from whichever child is now nearest the center, so stepping also follows on
        // correctly after a drag.
        int newId = childID(getMidChild()) + plus;
        setMidChild(newId, buttonMoveTime);
    }

    public Vector2 getCenterPosition()
    {
        return scrollRect.transform.TransformPoint(scrollRect.transform.GetComponent<RectTransform>().rect.center);
    }

    Vector2 getMidPosition(RectTransform transform)
    {
        return transform.TransformPoint(transform.rect.min + (transform.rect.max - transform.rect.min) / 2);
    }

    void onBeginDrag()
    {
        stopiTween();
    }

    void onEndDrag()
    {
        float releaseSpeed = scrollRect.velocity.x;
        // Projected travel: t is the fifth root of the release speed divided by slowDownSpeed, and
        // d = v·t + slowDownSpeed·t²/2; a release of 3125 gives root 5, t ≈ 0.00038 and d ≈ 1.2.
        float fifthRootSpeed = Mathf.Pow(Mathf.Abs(releaseSpeed), 0.2f);

        float time = Mathf.Abs(fifthRootSpeed / slowDownSpeed);
        float distence = releaseSpeed * time + slowDownSpeed * time * time / 2;

        scrollRect.StopMovement();
        stopiTween();
        float duration = dragMaximumTime;

        // Deviation -d targets the child at center minus d, which the content's projected travel
        // would carry to the center.
        setMidChild(childID(getChild(-distence)), duration);
    }

    void stopiTween()
    {
        // iTween keeps each tween as a component on the content, so destroying them cancels any
        // move in progress.
        foreach (iTween tween in scrollRect.content.GetComponents<iTween>())
        {
            Destroy(tween);
        }
    }
}
