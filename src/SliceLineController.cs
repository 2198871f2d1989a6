/*
 * Stretches a line between two points and decides whether a slice along it is currently allowed.
 * Trigger callbacks keep two lists current: colliders on the "Archor" layer touching the line, and
 * "Reflect" or "Refract" objects it crosses. SetSize orients and scales the line, then computes
 * two hit points for each crossed object, one from each end. It writes these to the light
 * controller's markers and to the object, and finishes with ProcessCanSlice. That method sets the
 * allowed flag, the colour and the guide light. Init must run before any trigger fires, because it
 * creates the anchor list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SliceLineController : MonoBehaviour
{
    /// <summary>
    /// ProcessPivot reads indexes 0 and 1, so this list needs at least two entries.
    /// </summary>
    public List<GameObject> ListPivots;
    public List<GameObject> ListSlicingObjects = new List<GameObject>();
    /// <summary>
    /// Created only in Init; the trigger callbacks and ProcessCanSlice use it, so calling them
    /// before Init fails on a null list.
    /// </summary>
    private List<GameObject> ListAnchorTriggings { get; set; }

    public bool IsCanSlice { get; set; }

    public List<Vector3> ListSliceHitPoints { get; set; }  //Vẫn phải lưu lại để tính toán khi bắn laser xong thì mới gán slicing object
    private Vector3 StartPoint { get; set; }
    private Vector3 EndPoint { get; set; }

    /// <summary>
    /// True only when an object is being crossed and SetSize has already stored hit points for it.
    /// </summary>
    public bool HasSlicingObject
    {
        get
        {
            return null != ListSlicingObjects && ListSlicingObjects.Count > 0 && null != ListSliceHitPoints && ListSliceHitPoints.Count > 0;
        }
    }

    private void Awake()
    {
        // A sorting order of 10 draws the line above renderers with a lower order.
        GetComponent<MeshRenderer>().sortingOrder = 10;
    }

    public void Init()
    {
        ListAnchorTriggings = new List<GameObject>();

        SetCanSlice(true);
        // The crossed-object list is cleared in place, while the hit points get a fresh list.
        ListSlicingObjects.Clear();
        ListSliceHitPoints = new List<Vector3>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Layer names are matched as they stand; a missing layer name yields -1 and matches
        // nothing.
        if (other.gameObject.layer == LayerMask.NameToLayer("Archor"))
        {
            ListAnchorTriggings.Add(other.gameObject);
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Reflect") || other.gameObject.layer == LayerMask.NameToLayer("Refract"))
        {
            ListSlicingObjects.Add(other.gameObject);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Archor"))
        {
            // Only the first matching entry is removed, and an object that was never added is
            // ignored.
            int index = ListAnchorTriggings.IndexOf(other.gameObject);
            if (index >= 0)
            {
                ListAnchorTriggings.RemoveAt(index);
            }
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Reflect") || other.gameObject.layer == LayerMask.NameToLayer("Refract"))
        {
            int index = ListSlicingObjects.IndexOf(other.gameObject);
            if (index >= 0)
            {
                ListSlicingObjects.RemoveAt(index);
            }
        }
    }

    public void SetSize(Vector3 start_point, Vector3 end_point)
    {
        StartPoint = start_point;
        EndPoint = end_point;
        Vector3 direction = end_point - start_point;

        if (direction.magnitude > 0)
        {
            // The length is divided by 0.8. A 0.8-unit line keeps x-scale 1, and a 2-unit line
            // gets x-scale 2.5. A zero-length line keeps its previous scale and direction.
            transform.localScale = new Vector3(direction.magnitude / 0.8f, 1, 1);
            transform.right = direction.normalized;

            Renderer renderer_ = GetComponent<Renderer>();
            if (renderer_ != null)
            {
                // The texture repeats in step with the x-scale, so its pattern tiles along the
                // line rather than stretching.
                renderer_.material.mainTextureScale = new Vector2(transform.localScale.x, transform.localScale.y);
            }

        }

        // Hit points are rebuilt on every call, even when the line has zero length.
        ListSliceHitPoints = new List<Vector3>();
        int hit_index = 0;
        // Object i writes marker slots 2i and 2i+1. Three crossed objects therefore need six
        // markers in SliceHitPoints.
        foreach (GameObject slicing in ListSlicingObjects)
        {
            Vector3 hit = Utils.GetSlicingHit(slicing, StartPoint, EndPoint);
            ListSliceHitPoints.Add(hit);
            InGameController.Instance.LightController.SliceHitPoints[hit_index].transform.position = hit;

            hit_index++;

            Vector3 opposite_hit = Utils.GetSlicingHit(slicing, EndPoint, StartPoint);
            ListSliceHitPoints.Add(opposite_hit);
            InGameController.Instance.LightController.SliceHitPoints[hit_index].transform.position = opposite_hit;

            hit_index++;

            // Each crossed object also stores its own pair of hits, which SlicedObject later reads
            // as its latest slice.
            slicing.GetComponent<SlicedObject>().SetLastHits(hit, opposite_hit);
        }

        ProcessCanSlice();
    }

    /// <summary>
    /// Anchor contact always blocks slicing. Otherwise slicing needs a crossed object whose
    /// far-side hit lies far enough from the line-end marker. With nothing crossed, slicing is
    /// blocked.
    /// </summary>
    private void ProcessCanSlice()
    {
        bool is_can_slice;

        if (ListAnchorTriggings.Count > 0)
        {
            is_can_slice = false;
        }
        else if (HasSlicingObject)
        {
            Vector3 line_end = InGameController.Instance.SliceLineEnd.transform.position;
            // Index 1 is the hit found from the end point back toward the start for the first
            // crossed object. Its z is copied from the marker, so only the x and y offset counts.
            Vector3 end_hit = ListSliceHitPoints[1];
            end_hit.z = line_end.z;

            // A distance of 0.05 blocks the slice, while 0.2 allows it; the threshold is 0.11.
            is_can_slice = (Vector3.Distance(end_hit, line_end) > 0.11f);
        }
        else
        {
            is_can_slice = false;
        }

        // The guide light is hidden on every blocked check, but the colour changes only when
        // the state flips.
        if (!is_can_slice)
        {
            InGameController.Instance.HideGuideLight();
        }

        if (is_can_slice != IsCanSlice)
        {
            SetCanSlice(is_can_slice);
        }
    }

    /// <summary>
    /// Chooses the collider offset from whichever pivot lies nearer the light start: y +0.02 for
    /// pivot 0 and -0.02 otherwise. Returns false when the offset was already that value, and true
    /// when it changed. Equal distances pick pivot 1.
    /// </summary>
    public bool ProcessPivot(Vector3 light_start)
    {
        Vector2 current_offset = GetComponent<BoxCollider2D>().offset;

        if (Vector3.Distance(light_start, ListPivots[0].transform.position) < Vector3.Distance(light_start, ListPivots[1].transform.position))
        {
            if (current_offset == new Vector2(0.4f, 0.02f))
            {
                return false;
            }

            GetComponent<BoxCollider2D>().offset = new Vector2(0.4f, 0.02f);
        }
        else
        {
            if (current_offset == new Vector2(0.4f, -0.02f))
            {
                return false;
            }

            GetComponent<BoxCollider2D>().offset = new Vector2(0.4f, -0.02f);
        }

        return true;
    }

    /// <summary>
    /// White means slicing is allowed and red means it is blocked. Blocking also hides the guide
    /// light, so callers need not do it separately.
    /// </summary>
    public void SetCanSlice(bool is_can_slice)
    {
        IsCanSlice = is_can_slice;

        GetComponent<Renderer>().material.color = is_can_slice ? Color.white : Color.red;

        if (!IsCanSlice)
        {
            InGameController.Instance.HideGuideLight();
        }
    }
}
