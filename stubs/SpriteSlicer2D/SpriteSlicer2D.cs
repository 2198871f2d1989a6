// Replacement for the Sprite Slicer 2D plug-in (not shipped here), written from the game's callers
// (MapController, InGameController, SlicedObject, SliceLineController): sprites become sliceable
// meshes built from their polygon colliders, and a segment cuts them into two pieces.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>Marks an object that SliceAllSprites may cut.</summary>
public class SlicedSprite : MonoBehaviour
{
}

public static class SpriteSlicer2D
{
    /// <summary>
    /// A sliceable copy of the sprite's object in the same place, with a mesh from its polygon
    /// instead of the sprite. The caller destroys the original.
    /// </summary>
    public static GameObject ConvertSprite(SpriteRenderer sprite_renderer)
    {
        GameObject original = sprite_renderer.gameObject;
        GameObject copy = (GameObject)Object.Instantiate(original);
        copy.name = original.name;
        copy.transform.parent = original.transform.parent;
        Object.DestroyImmediate(copy.GetComponent<SpriteRenderer>());
        BuildMesh(copy);
        copy.AddComponent<SlicedSprite>();
        return copy;
    }

    /// <summary>
    /// Cuts each sliceable object whose polygon the segment crosses fully (both ends outside) in
    /// two along the line. Returns whether anything was cut.
    /// </summary>
    public static bool SliceAllSprites(Vector2 start, Vector2 end)
    {
        bool cut = false;
        foreach (SlicedSprite sliced in Object.FindObjectsOfType<SlicedSprite>())
        {
            PolygonCollider2D collider = sliced.GetComponent<PolygonCollider2D>();
            if (collider == null || collider.OverlapPoint(start) || collider.OverlapPoint(end)) continue;
            Vector2[] polygon = collider.WorldPoints();
            List<Vector2> piece0 = Clip(polygon, start, end, 1), piece1 = Clip(polygon, start, end, -1);
            if (piece0.Count < 3 || piece1.Count < 3 || Area(piece0) < 1e-4f || Area(piece1) < 1e-4f || Crossings(polygon, start, end) < 2) continue;
            Cut(sliced.gameObject, new[] { piece0, piece1 }, Area(polygon));
            cut = true;
        }
        return cut;
    }

    private static void Cut(GameObject original, List<Vector2>[] pieces, float area)
    {
        float mass = original.GetComponent<Rigidbody2D>() != null ? original.GetComponent<Rigidbody2D>().mass : 1;
        for (int i = 0; i < pieces.Length; i++)
        {
            GameObject piece = (GameObject)Object.Instantiate(original);
            piece.name = original.name + "_child" + i;
            piece.transform.parent = original.transform.parent;
            foreach (Transform child in piece.transform)
            {
                Object.DestroyImmediate(child.gameObject);
            }
            piece.GetComponent<PolygonCollider2D>().points = pieces[i].Select(p => (Vector2)piece.transform.InverseTransformPoint(p)).ToArray();
            BuildMesh(piece);
            Rigidbody2D body = piece.GetComponent<Rigidbody2D>() ?? piece.AddComponent<Rigidbody2D>();
            body.mass = mass * Area(pieces[i]) / area;
            SlicedObject sliced_object = piece.GetComponent<SlicedObject>();
            if (sliced_object != null)
            {
                sliced_object.Parent = original.GetComponent<SlicedObject>();
                sliced_object.ProcessSliceDetail();
            }
        }
        Object.Destroy(original);
    }

    private static void BuildMesh(GameObject target)
    {
        Vector2[] points = target.GetComponent<PolygonCollider2D>().points;
        MeshFilter filter = target.GetComponent<MeshFilter>() ?? target.AddComponent<MeshFilter>();
        if (target.GetComponent<MeshRenderer>() == null) target.AddComponent<MeshRenderer>();
        filter.mesh = new Mesh
        {
            vertices = points.Select(p => (Vector3)p).ToArray(),
            triangles = new Triangulator(points).Triangulate(),
        };
    }

    private static float Side(Vector2 start, Vector2 end, Vector2 p)
    {
        return (end.x - start.x) * (p.y - start.y) - (end.y - start.y) * (p.x - start.x);
    }

    /// <summary>The part of the polygon on one side of the line through start and end.</summary>
    private static List<Vector2> Clip(Vector2[] polygon, Vector2 start, Vector2 end, float sign)
    {
        var result = new List<Vector2>();
        for (int i = 0; i < polygon.Length; i++)
        {
            Vector2 a = polygon[i], b = polygon[(i + 1) % polygon.Length];
            float sa = Side(start, end, a) * sign, sb = Side(start, end, b) * sign;
            if (sa >= 0) result.Add(a);
            if (sa * sb < 0) result.Add(a + (b - a) * (sa / (sa - sb)));
        }
        return result;
    }

    private static int Crossings(Vector2[] polygon, Vector2 start, Vector2 end)
    {
        int count = 0;
        for (int i = 0; i < polygon.Length; i++)
        {
            Vector2 a = polygon[i], b = polygon[(i + 1) % polygon.Length];
            if (Side(start, end, a) * Side(start, end, b) < 0 && Side(a, b, start) * Side(a, b, end) < 0) count++;
        }
        return count;
    }

    private static float Area(IList<Vector2> polygon)
    {
        float area = 0;
        for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
            area += polygon[j].x * polygon[i].y - polygon[i].x * polygon[j].y;
        return Mathf.Abs(area / 2);
    }
}
