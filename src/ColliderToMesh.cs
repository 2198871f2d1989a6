using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(PolygonCollider2D))]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class ColliderToMesh : MonoBehaviour
{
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
		int totalverts = 0;
		
		PolygonCollider2D polyCollider = gameObject.GetComponent<PolygonCollider2D>();
		totalverts = polyCollider.GetTotalPointCount();
		
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		Mesh cMesh = new Mesh();
		Vector2[] tempVerts = polyCollider.points;
		Vector3[] Verts = new Vector3[totalverts];
		// Only the first path's points are read, so totalverts assumes the collider has one path.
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
