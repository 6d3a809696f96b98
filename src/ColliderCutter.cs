/*
 * On Awake, cuts the polygon collider by the first cutter and turns each resulting point array
 * into a new PolygonCollider2D on this object, converting the points from world space to local
 * space. It then destroys the source collider, every cutter and this component. Only cutter[0]
 * takes part in the cut; any further cutters are destroyed without being used.
 */
using UnityEngine;

public class ColliderCutter : MonoBehaviour
{
    public PolygonCollider2D polygon;
    public PolygonCollider2D[] cutter;

    private void Awake()
    {
        if (this.cutter.Length > 0)
        {
            Vector2[][] resultPoints = FuncPolyCollPit.PolygonLineCollidePolygonLine(polygon, cutter[0]);
            Debug.Log(resultPoints.Length);

            foreach (Vector2[] points in resultPoints)
            {
                this.newPolygon(points);
            }
        }

        // Runs even when cutter is empty, so in that case the source collider is removed and no
        // replacement is added.
        Destroy(this.polygon);
        for (int i = cutter.Length - 1; i >= 0; i--)
        {
            Destroy(this.cutter[i]);
        }
        Destroy(this);
    }

    private PolygonCollider2D newPolygon(Vector2[] points)
    {
        PolygonCollider2D polygonCollider2D = this.gameObject.AddComponent<PolygonCollider2D>();
        polygonCollider2D.points = this.worldSpaceToLocalPoint(points);
        return polygonCollider2D;
    }

    private Vector2[] worldSpaceToLocalPoint(Vector2[] worldSpacePoints)
    {
        Vector2[] localPoints = new Vector2[worldSpacePoints.Length];

        for (int index = 0; index < worldSpacePoints.Length; index++)
        {
            // InverseTransformPoint maps world positions into this transform's local space, which
            // is the space PolygonCollider2D.points is read in.
            localPoints[index] = transform.InverseTransformPoint(worldSpacePoints[index]);
        }
        return localPoints;
    }
}
