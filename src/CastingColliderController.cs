/*
 * Each frame sweeps this object's circle collider from its position toward the mouse, exactly as
 * far as the mouse point, and moves the object named dot2d to the hit's centroid. Colliders on
 * objects tagged Goal or Hunter are switched off during the sweep so it passes through them.
 */
using UnityEngine;
using System.Collections.Generic;

public class CastingColliderController : MonoBehaviour
{
    CircleCollider2D circleCollider;
    Transform dot2d;

    void Start()
    {
        circleCollider = GetComponent<CircleCollider2D>();
        dot2d = GameObject.Find("dot2d").transform;
    }

    void Update()
    {
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector2 playerPos = transform.position;
        RaycastHit2D hit = circleHit(mousePos - playerPos, (mousePos - playerPos).magnitude, new string[] { "Goal", "Hunter" });

        if (hit.transform != null)
        {
            dot2d.position = hit.centroid;
        }
    }

    RaycastHit2D circleHit(Vector2 vector, float distance, string[] ignoreTag)
    {
        GameObject[] ignores = UniGOFunc.getAllGameObjectbyTags(ignoreTag);
        return circleHit(vector, distance, ignores);
    }

    /// <summary>
    /// Only colliders that were on are switched off and listed, so re-enabling restores exactly the
    /// earlier state.
    /// </summary>
    RaycastHit2D circleHit(Vector2 vector, float distance, GameObject[] ignores)
    {
        List<Collider2D> collide2ds = new List<Collider2D>();
        foreach (GameObject gameObject in ignores)
        {
            foreach (Collider2D collide2d in gameObject.GetComponents<Collider2D>())
            {
                if (collide2d.enabled)
                {
                    collide2ds.Add(collide2d);
                    collide2d.enabled = false;
                }
            }
        }

        RaycastHit2D hit = circleHit(vector, distance, 1);

        foreach (Collider2D collide2d in collide2ds)
        {
            collide2d.enabled = true;
        }

        return hit;
    }

    RaycastHit2D circleHit(Vector2 vector, float distance, int length)
    {
        RaycastHit2D[] hits = new RaycastHit2D[length];
        circleCollider.Cast(vector, hits, distance, false);
        // With length 1 the last slot is the only one; a miss leaves it empty with a null
        // transform, which Update checks before moving dot2d.
        return hits[hits.Length - 1];
    }
}
