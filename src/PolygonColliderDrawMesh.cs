using UnityEngine;

public class PolygonColliderDrawMesh : MonoBehaviour {

	public Material material;
	/// <summary>
	/// The PolygonCollider2D must already be on this object. Its local points become mesh vertices
	/// with z=0, so the mesh follows the collider's shape.
	/// </summary>
	void Start () {
		Vector2[] vertices2D = gameObject.GetComponent<PolygonCollider2D>().points;

		Triangulator tr = new Triangulator(vertices2D);
		int[] indices = tr.Triangulate();

		// Create the Vector3 vertices
		Vector3[] vertices = new Vector3[vertices2D.Length];
		for (int i=0; i<vertices.Length; i++) {
			vertices[i] = new Vector3(vertices2D[i].x, vertices2D[i].y,0);
		}

		// Create the mesh
		Mesh msh = new Mesh();
		msh.vertices = vertices;
		msh.triangles = indices;
		msh.RecalculateNormals();
		msh.RecalculateBounds();

		//Create the mesh renderer and add the material
		MeshRenderer msRenderer = gameObject.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
		msRenderer.material = material;

		//Assign the mesh to a filter
		MeshFilter mshFilter = gameObject.AddComponent (typeof(MeshFilter)) as MeshFilter;
		mshFilter.mesh = msh;
	}

}
