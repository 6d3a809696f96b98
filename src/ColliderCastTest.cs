/*
 * While the left mouse button is held, sweeps this object's CircleCollider2D toward the cursor and
 * moves the object named dot2d to the first hit, logging the hit count and normal.
 */
using UnityEngine;

public class ColliderCastTest : MonoBehaviour
{
    void Start()
    {

    }
    void Update()
    {
        Vector2 mousePoint = transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
        if (Input.GetMouseButton(0))
        {
            CircleCollider2D coll = GetComponent<CircleCollider2D>();
            RaycastHit2D hit = cast(coll, transform.TransformPoint(mousePoint), new string[0]);
            if (hit.transform != null)
            {
                Vector2 offset = transform.TransformVector(coll.offset);
                GameObject.Find("dot2d").transform.position = hit.centroid + offset;

                Debug.Log(hit.normal);

            }
        }
    }

    private RaycastHit2D cast(CircleCollider2D coll, Vector2 worldPoint, string[] ignoreTags)
    {
        Vector2 collCenter = coll.transform.TransformPoint(coll.offset);
        // Holds at most 20 hits; the first one whose tag isn't ignored is returned, otherwise a
        // default hit whose transform is null.
        RaycastHit2D[] hits = new RaycastHit2D[20];
        Vector2 measureVector = worldPoint - collCenter;
        // The distance equals the vector's length, so the sweep stops at the cursor.
        int hitCount = coll.Cast(measureVector, hits, measureVector.magnitude, true);
        Debug.Log(hitCount);
        for (int i = 0; i < hitCount; ++i)
        {
            if (!UniversalFunc.isExist(hits[i].transform.tag, ignoreTags))
            {
                return hits[i];
            }
        }
        return new RaycastHit2D();
    }
}
