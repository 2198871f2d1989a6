/*
 * A sliceable physics piece that records slice lines and draws a detail strip along each one.
 * SliceLineController gives it its latest pair of hits through SetLastHits. ProcessSliceDetail, on
 * a piece whose Parent is set, copies the parent's earlier slice lines that still touch this
 * piece's collider. It then adds and draws the parent's latest cut. Contact with the "Archor"
 * layer marks the piece fixed, which makes its body kinematic 0.05 s after Start. Contact with the
 * "Target" layer during play ends the game as a loss. SetMeshType swaps between sprite and mesh
 * rendering components.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SlicedObject : MonoBehaviour
{
    [HideInInspector]
    public MeshType MeshType;

    /// <summary>
    /// Set only on anchor contact and read once by CoProcessFixed, so later anchor contacts do not
    /// change the body's kinematic state.
    /// </summary>
    private bool IsFixed { get; set; }

    public List<GameObject> ListArchors { get; set; }
    public List<List<Vector3>> ListSliceHits { get; set; }  //bao gồm cả hai điểm tạo ra cả 2 vùng mới
    /// <summary>
    /// Always exactly two points, both at this object's z depth.
    /// </summary>
    public List<Vector3> LastSliceHits { get; set; }
    public SlicedObject Parent { get; set; }

    private PolygonCollider2D Collider { get; set; }

    private void Awake()
    {
        ListSliceHits = new List<List<Vector3>>();
        Collider = GetComponent<PolygonCollider2D>();
    }

    protected virtual void Start()
    {
        StartCoroutine(CoProcessFixed());
        SetMaterial();
        ListArchors = new List<GameObject>();
    }

    public void SetLastHits(Vector3 hit0, Vector3 hit1)
    {
        // The hits are flattened to this object's depth, so every stored point shares its plane.
        hit0.z = transform.position.z;
        hit1.z = transform.position.z;

        LastSliceHits = new List<Vector3>() { hit0, hit1 };
    }

    public void ProcessSliceDetail()
    {
        if (Parent == null)
        {
            return;
        }

        // Pieces lighter than 0.15 get no detail strips and record no slice lines.
        if (GetComponent<Rigidbody2D>().mass < 0.15f)
        {
            return;
        }

        Vector3 last_slice_hit_0 = Parent.LastSliceHits[0];
        Vector3 last_slice_hit_1 = Parent.LastSliceHits[1];

        // For each earlier parent line, an endpoint outside this collider is replaced by whichever
        // latest hit lies on that line. The second test uses hit_0 as possibly already moved by
        // the first.
        foreach (List<Vector3> hits in Parent.ListSliceHits)
        {
            Vector3 hit_0 = hits[0];
            Vector3 hit_1 = hits[1];

            int count = 0;
            if (!Utils.CheckPointInsideCollider(Collider, hit_0, false))
            {
                if (Utils.CheckPointInLine(hit_0, hit_1, last_slice_hit_0))
                {
                    hit_0 = last_slice_hit_0;
                }
                else if (Utils.CheckPointInLine(hit_0, hit_1, last_slice_hit_1))
                {
                    hit_0 = last_slice_hit_1;
                }

                count++;
            }

            if (!Utils.CheckPointInsideCollider(Collider, hit_1, false))
            {
                if (Utils.CheckPointInLine(hit_0, hit_1, last_slice_hit_0))
                {
                    hit_1 = last_slice_hit_0;
                }
                else if (Utils.CheckPointInLine(hit_0, hit_1, last_slice_hit_1))
                {
                    hit_1 = last_slice_hit_1;
                }

                count++;
            }

            // With one endpoint outside, count is 1 and the line is drawn and recorded. With both
            // outside, count is 2 and the line is dropped.
            if (count < 2)
            {
                CreateSliceDetail(hit_0, hit_1);
                ListSliceHits.Add(new List<Vector3>() { hit_0, hit_1 });
            }
        }

        // The latest cut is always recorded and drawn after the inherited lines, so a child of
        // this piece inherits it too.
        ListSliceHits.Add(new List<Vector3>() { last_slice_hit_0, last_slice_hit_1 });

        CreateSliceDetail(last_slice_hit_0, last_slice_hit_1);
    }

    /// <summary>
    /// The prefab is chosen by whether this object's name contains "child0". The strip is placed at
    /// hit0 with z -3, and its x-scale equals the segment length. Hits (0,0) and (3,4) give a
    /// length of 5, and the strip points toward hit1.
    /// </summary>
    private void CreateSliceDetail(Vector3 hit0, Vector3 hit1)
    {
        string file_name = gameObject.name.Contains("child0") ? "SliceDetail0" : "SliceDetail1";

        GameObject new_object = Instantiate(Resources.Load(file_name)) as GameObject;

        Vector3 direction = hit1 - hit0;

        new_object.transform.parent = transform;
        hit0.z = -3;
        new_object.transform.position = hit0;
        new_object.transform.localScale = new Vector3(direction.magnitude, 1, 1);
        new_object.transform.localRotation = Quaternion.identity;

        new_object.transform.right = direction;
    }

    public virtual void SetMaterial()
    {
    }

    /// <summary>
    /// DestroyImmediate removes the old components within this call, before their replacements are
    /// added. Switching to MESH also reapplies the material through SetMaterial.
    /// </summary>
    public void SetMeshType(MeshType mesh_type)
    {
        MeshType = mesh_type;

        if (MeshType == MeshType.MESH)
        {
            DestroyImmediate(GetComponent<SpriteRenderer>());
            gameObject.AddComponent<ColliderToMesh>();
            gameObject.AddComponent<SlicedSprite>();

            SetMaterial();
        }
        else if (MeshType == MeshType.SPRITE)
        {
            DestroyImmediate(GetComponent<SlicedSprite>());
            DestroyImmediate(GetComponent<ColliderToMesh>());
            DestroyImmediate(GetComponent<MeshFilter>());
            DestroyImmediate(GetComponent<MeshRenderer>());

            gameObject.AddComponent<SpriteRenderer>();
        }
    }

    /// <summary>
    /// The 0.05 s wait lets trigger callbacks in the first moments set IsFixed before it is applied
    /// to the body.
    /// </summary>
    private IEnumerator CoProcessFixed()
    {
        yield return new WaitForSeconds(0.05f);
        GetComponent<Rigidbody2D>().isKinematic = IsFixed;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Archor"))
        {
            IsFixed = true;

            GameObject archor = other.gameObject;
            // The same anchor is never listed twice, even when it enters repeatedly.
            if (ListArchors.IndexOf(archor) < 0)
            {
                ListArchors.Add(archor);
            }
        }
        else if (other.gameObject.layer == LayerMask.NameToLayer("Target") && InGameController.Instance.IsPlaying)
        {
            // The pot's animator is set to lose before the break sound plays and the game ends.
            InGameController.Instance.ChauCay.GetComponent<Animator>().SetBool("win", false);
            InGameController.Instance.ChauCay.GetComponent<Animator>().SetTrigger("lose");

            SoundManager.Instance.Play(SOUND.BREAK_SOUND);
            InGameController.Instance.OnEndGame(false, true);
        }
    }
}
