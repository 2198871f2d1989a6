using System;
using System.Collections;
using UnityEngine;

public static class Utils
{
    /// <summary>
    /// A point far off the board: pooled objects are parked there, and it means "no hit".
    /// </summary>
    public static readonly Vector3 MAX_VECTOR3 = new Vector3(10000f, 10000f, 10000f);

    /// <summary>
    /// Points within this distance of a collider's edge count as inside it, because slice marks
    /// lie on the edges of the pieces.
    /// </summary>
    private const float EDGE_TOLERANCE = 0.01f;

    /// <summary>
    /// Runs the action after the delay, in a coroutine on GameManager, so stopping GameManager's
    /// coroutines cancels every pending action.
    /// </summary>
    public static void DoAction(Action action, float delay)
    {
        GameManager.Instance.StartCoroutine(CoDoAction(action, delay));
    }

    private static IEnumerator CoDoAction(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action();
    }

    /// <summary>
    /// Whether segment p1-p2 crosses segment p3-p4; the crossing point is written to intersection.
    /// </summary>
    public static bool LineIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4, ref Vector2 intersection)
    {
        Vector2 a = p2 - p1;
        Vector2 b = p4 - p3;
        float denominator = a.x * b.y - a.y * b.x;
        if (Mathf.Abs(denominator) < 1e-6f)
        {
            return false;
        }

        Vector2 c = p3 - p1;
        float t = (c.x * b.y - c.y * b.x) / denominator;
        float u = (c.x * a.y - c.y * a.x) / denominator;
        if (t < 0 || t > 1 || u < 0 || u > 1)
        {
            return false;
        }

        intersection = p1 + a * t;
        return true;
    }

    /// <summary>
    /// First point where the segment from-to meets the object's collider, from itself when it
    /// starts inside, else MAX_VECTOR3.
    /// </summary>
    public static Vector3 GetSlicingHit(GameObject obj, Vector3 from, Vector3 to)
    {
        foreach (RaycastHit2D hit in Physics2D.RaycastAll(from, to - from, Vector3.Distance(from, to)))
        {
            if (hit.collider.gameObject == obj)
            {
                return hit.point;
            }
        }
        return MAX_VECTOR3;
    }

    /// <summary>
    /// A point within EDGE_TOLERANCE of the collider counts as inside, unless is_strict.
    /// </summary>
    public static bool CheckPointInsideCollider(Collider2D collider, Vector3 point, bool is_strict)
    {
        if (collider.OverlapPoint(point))
        {
            return true;
        }

        for (int i = 0; i < 8 && !is_strict; i++)
        {
            float angle = i * Mathf.PI / 4;
            if (collider.OverlapPoint((Vector2)point + new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * EDGE_TOLERANCE))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Whether p lies on segment a-b, within EDGE_TOLERANCE.
    /// </summary>
    public static bool CheckPointInLine(Vector3 a, Vector3 b, Vector3 p)
    {
        Vector2 ab = (Vector2)b - (Vector2)a;
        Vector2 ap = (Vector2)p - (Vector2)a;
        float length = ab.magnitude;
        if (length < 1e-6f)
        {
            return ap.magnitude <= EDGE_TOLERANCE;
        }

        float along = Vector2.Dot(ap, ab) / length;
        float across = Mathf.Abs(ab.x * ap.y - ab.y * ap.x) / length;
        return across <= EDGE_TOLERANCE && along >= -EDGE_TOLERANCE && along <= length + EDGE_TOLERANCE;
    }

    public static void SetLayer(Transform root, string layer_name, bool is_recursive)
    {
        root.gameObject.layer = LayerMask.NameToLayer(layer_name);
        if (!is_recursive)
        {
            return;
        }

        foreach (Transform child in root)
        {
            SetLayer(child, layer_name, true);
        }
    }

    /// <summary>
    /// Moves the scroll view so the item at that local position is the one shown, along x when
    /// is_horizontal, else along y.
    /// </summary>
    public static void ScrollViewMove(UIScrollView scroll_view, Vector3 item_local_position, bool is_horizontal)
    {
        Vector3 position = scroll_view.transform.localPosition;
        if (is_horizontal)
        {
            position.x = -item_local_position.x;
        }
        else
        {
            position.y = -item_local_position.y;
        }
        scroll_view.transform.localPosition = position;
    }
}
