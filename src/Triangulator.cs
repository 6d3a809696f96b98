using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Triangulates a simple polygon by ear clipping; the constructor runs it once and caches the
/// result in triangulate. That cached array is what getTriangularPoint and pointInPolygon read, and
/// each group of three entries is one triangle of point indices.
/// </summary>
public class Triangulator 
{
	List<Vector2> m_points = new List<Vector2>();
	public int[] triangulate;
	public Triangulator(Vector2[] points){
		m_points = new List<Vector2>(points);
		this.triangulate = Triangulate();
	}
	public int[] Triangulate()
	{
		List<int> indices = new List<int>();

		int n = m_points.Count;
		if (n < 3)
			return indices.ToArray();

		int[] V = new int[n];
		// V is the working list of remaining vertices; it is reversed for clockwise input, so the
		// steps below can assume counter-clockwise order.
		if (Area() > 0) {
			for (int v = 0; v < n; v++)
				V [v] = v;
		} else {
			for (int v = 0; v < n; v++)
				V [v] = (n - 1) - v;
		}

		int nv = n;
		// count limits how many tries can pass without cutting an ear; running out, as with
		// self-intersecting input, returns the triangles found so far, without the final reversal.
		int count = 2 * nv;
		int v2 = 0;
		for (int m = nv - 1; nv > 2; ) {
			if ((count--) <= 0)				
				return indices.ToArray ();

			// u, m and wtemp are three neighbouring positions in V, wrapping to 0 at nv.
			int u = m;
			if (nv <= u)
				u = 0;
			m = u + 1;
			if (nv <= m)
				m = 0;
			int wtemp = m + 1;
			if (nv <= wtemp)
				wtemp = 0;

			if (Snip (u, m, wtemp, nv, V)) {
				int a = V [u];
				int b = V [m];
				int c = V [wtemp];
				indices.Add (a);
				indices.Add (b);
				indices.Add (c);
				v2++;
				// The ear tip at position m is removed by shifting the later entries left, and the
				// try budget is reset for the smaller polygon.
				int s = m;
				for (int v = m + 1; v < nv; v++) {
					V [s] = V [v];
					s++;
				}
				nv--;
				count = 2 * nv;
			}
		}

		// Reversing the whole list flips the winding of every emitted triangle.
		indices.Reverse ();
		return indices.ToArray();
	}

	/// <summary>
	/// Shoelace formula: positive for counter-clockwise points and negative for clockwise ones.
	/// </summary>
	private float Area ()
	{
		int n = m_points.Count;
		float A = 0.0f;
		for(int p = n - 1, q = 0; q < n; p = q++)
		{
			Vector2 pval = m_points[p];
			Vector2 qval = m_points[q];
			A += pval.x * qval.y - qval.x * pval.y;
		}
		return (A * 0.5f);
	}
	
	private bool Snip (int u, int v, int w, int n, int[] V)
	{
		int p;
		Vector2 A = m_points[V[u]];
		Vector2 B = m_points[V[v]];
		Vector2 C = m_points[V[w]];
		// Rejects reflex or nearly collinear corners: the cross product must be at least
		// Mathf.Epsilon for a convex counter-clockwise ear.
		if (Mathf.Epsilon > (((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x)))){
			return false;
		}
		// An ear is also rejected if any other remaining vertex lies inside or on its triangle.
		for (p = 0; p < n; p++)
		{
			if ((p == u) || (p == v) || (p == w))
				continue;
			Vector2 P = m_points[V[p]];
			if (InsideTriangle (A, B, C, P))
				return false;
		}
		return true;
	}
	
	private bool InsideTriangle (Vector2 A, Vector2 B, Vector2 C, Vector2 P)
	{
		float ax, ay, bx, by, cx, cy, apx, apy, bpx, bpy, cpx, cpy;
		float cCROSSap, bCROSScp, aCROSSbp;
		
		ax = C.x - B.x;  ay = C.y - B.y;
		bx = A.x - C.x;  by = A.y - C.y;
		cx = B.x - A.x;  cy = B.y - A.y;
		apx= P.x - A.x;  apy= P.y - A.y;
		bpx= P.x - B.x;  bpy= P.y - B.y;
		cpx= P.x - C.x;  cpy= P.y - C.y;
		
		aCROSSbp = ax * bpy - ay * bpx;
		cCROSSap = cx * apy - cy * apx;
		bCROSScp = bx * cpy - by * cpx;

		// All three cross products are non-negative only for points inside or on a
		// counter-clockwise triangle, so boundary points count as inside.
		return ((aCROSSbp >= 0.0f) && (bCROSScp >= 0.0f) && (cCROSSap >= 0.0f));
	}
	/// <summary>
	/// Returns the third vertex of the first cached triangle that has both given indices, or -1 if
	/// none does.
	/// </summary>
	public int getTriangularPoint(int index1,int index2){
		for(int i=0; i<triangulate.Length/3; i++){
			int index = i*3;
			List<int> triangle = new List<int>();
			triangle.Add (triangulate [index]);
			triangle.Add (triangulate [index+1]);
			triangle.Add (triangulate [index+2]);
			bool removala = triangle.Remove(index1);
			bool removalb = triangle.Remove(index2);
			if(removala && removalb)
				return triangle[0];
		}
		return -1;
	}
	/// <summary>
	/// A point is inside the polygon if it lies in any cached triangle.
	/// </summary>
	public bool pointInPolygon(Vector2 point){
		for(int i=0; i<triangulate.Length/3; i++){
			int index = i*3;
			Vector2 point1 = m_points[triangulate [index]];
			Vector2 point2 = m_points[triangulate [index + 1]];
			Vector2 point3 = m_points[triangulate [index + 2]];
			if(pointInTriangle(point,point1,point2,point3))
				return true;
		}
		return false;
	}
	private bool pointInTriangle(Vector2 pt, Vector2 v1, Vector2 v2, Vector2 v3)
	{
		bool b1, b2, b3;

		b1 = sign(pt, v1, v2) < 0.0f;
		b2 = sign(pt, v2, v3) < 0.0f;
		b3 = sign(pt, v3, v1) < 0.0f;

		// Inside when all three edge signs agree, for either winding; a zero sign is grouped with
		// the positive ones.
		return ((b1 == b2) && (b2 == b3));
	}

	private float sign (Vector2 p1, Vector2 p2, Vector2 p3)
	{
		return (p1.x - p3.x) * (p2.y - p3.y) - (p2.x - p3.x) * (p1.y - p3.y);
	}
}
