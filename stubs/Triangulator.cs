// Replacement for the Triangulator helper script (not shipped here), written from its caller
// ColliderToMesh: ear clipping of a simple polygon, concave too, in either winding.
using System.Collections.Generic;
using UnityEngine;

public class Triangulator
{
    private readonly List<Vector2> points;

    public Triangulator(Vector2[] points)
    {
        this.points = new List<Vector2>(points);
    }

    public int[] Triangulate()
    {
        var indices = new List<int>();
        var left = new List<int>();
        for (int i = 0; i < points.Count; i++) left.Add(i);
        if (Area() < 0) left.Reverse();

        while (left.Count > 2)
        {
            bool clipped = false;
            for (int i = 0; i < left.Count && !clipped; i++)
            {
                int a = left[(i + left.Count - 1) % left.Count], b = left[i], c = left[(i + 1) % left.Count];
                if (!IsEar(a, b, c, left)) continue;
                indices.Add(a);
                indices.Add(b);
                indices.Add(c);
                left.RemoveAt(i);
                clipped = true;
            }
            if (!clipped) break;
        }
        return indices.ToArray();
    }

    private float Area()
    {
        float area = 0;
        for (int i = 0, j = points.Count - 1; i < points.Count; j = i++)
            area += points[j].x * points[i].y - points[i].x * points[j].y;
        return area / 2;
    }

    private static float Cross(Vector2 o, Vector2 a, Vector2 b)
    {
        return (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x);
    }

    private bool IsEar(int a, int b, int c, List<int> left)
    {
        Vector2 pa = points[a], pb = points[b], pc = points[c];
        if (Cross(pa, pb, pc) <= 1e-9f) return false;
        foreach (int i in left)
        {
            if (i == a || i == b || i == c) continue;
            Vector2 p = points[i];
            if (Cross(pa, pb, p) >= 0 && Cross(pb, pc, p) >= 0 && Cross(pc, pa, p) >= 0) return false;
        }
        return true;
    }
}
