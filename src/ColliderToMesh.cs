using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(PolygonCollider2D))]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class ColliderToMesh : MonoBehaviour
{
	private Mesh cMesh;

	void Start()
	{
		DrawMesh();
	}

	void Update()
	{
		// In play mode the mesh is built once in Start; in the editor it rebuilds every frame to
		// follow collider edits.
		if (Application.isPlaying) return;

		DrawMesh();
	}

	private void DrawMesh()
	{
		PolygonCollider2D polyCollider = gameObject.GetComponent<PolygonCollider2D>();
		int totalverts = polyCollider.points.Length;
		
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		// The mesh built on the previous call is released, as the editor rebuilds every frame.
		if (cMesh != null) DestroyImmediate(cMesh);
		cMesh = new Mesh();
		Vector2[] tempVerts = polyCollider.points;
		Vector3[] Verts = new Vector3[totalverts];
		// Only the first path's points are read and meshed.
		for (int i = 0; i < totalverts; ++i)
		{
			Vector2 vert = tempVerts[i];
			Verts[i] = new Vector3(vert.x, vert.y, 0);
		}
		
		Triangulator tr = new Triangulator(tempVerts);
		int[] indices = tr.Triangulate();
		
		cMesh.vertices = Verts;
		cMesh.triangles = indices;
		
		meshFilter.mesh = cMesh;
	}
}
