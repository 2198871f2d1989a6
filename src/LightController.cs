/*
 * Traces the light beam every frame from the map's start light through at most 12 segments,
 * bouncing off Reflect-layer objects and passing Refract-layer objects without changing direction,
 * and draws each segment with a pooled sprite and corner marker. Update parks all pooled objects
 * away, then calls Reflect in a loop; Reflect raycasts, picks the nearest relevant hit, calls
 * CreateLight for that segment and hands back the next start point and direction through its out
 * parameters. LightIndex, RefractIndex and LastHitObject carry the trace state between these
 * calls. When the beam ends on a Target, Update times how long it stays there and ends the game
 * after 4 seconds, as a win only for white light. While slicing is possible, Reflect also previews
 * a bounce off the slice line with the guide light.
 */
using System.Collections.Generic;
using UnityEngine;

public class LightController : MonoBehaviour {
    /// <summary>
    /// Pool of MAX_LIGHT beam sprites, one per segment, indexed by LightIndex.
    /// </summary>
    private List<GameObject> ListLights { get; set; }
    /// <summary>
    /// Corner markers: entry i marks the end of segment i, and entry MAX_LIGHT + i marks where
    /// segment i leaves a Refract object.
    /// </summary>
    private List<LightConnerController> ListLightConners { get; set; }
    public GameObject GuideLight { get; set; }
    public List<GameObject> SliceHitPoints;
    /// <summary>
    /// Segment index whose end corner was last cycled, so the corner is not cycled again every
    /// frame while the beam keeps ending on the same segment.
    /// </summary>
    private int BackupLightIndex { get; set; }
    private int LightIndex { get; set; }
    /// <summary>
    /// Index of the segment that entered a Refract object; segments after it are drawn white, and
    /// MAX_LIGHT means no prism was passed.
    /// </summary>
    private int RefractIndex { get; set; }
    public GameObject SliceObjectHit;
    /// <summary>
    /// The object the previous segment ended on; Reflect skips it so that a ray starting on its
    /// surface does not hit it again.
    /// </summary>
    private GameObject LastHitObject { get; set; }
    /// <summary>
    /// The mirror that last produced a guide light preview; hitting that same mirror without a
    /// preview does not hide the guide light.
    /// </summary>
    private GameObject ObjectHasGuideLight { get; set; }
    /// <summary>
    /// Whether the previous trace ended on the Target; Update reads it before the new trace
    /// recomputes it.
    /// </summary>
    private bool IsReachedTarget;
    /// <summary>
    /// Set once the target has been held long enough; from then on Update returns at once until
    /// Init clears it.
    /// </summary>
    public bool IsFocusTarget;
    /// <summary>
    /// Seconds the beam has stayed on the target without a break; reset when the beam misses or its
    /// color changes.
    /// </summary>
    private float TimeFocusTarget;
    private float TIME_WAIT_TARGET = 4f;
    private int MAX_LIGHT = 12;
    /// <summary>
    /// Builds the pools once: 12 beam sprites, 24 corner markers (two per segment) and the guide
    /// light; the instantiated prefabs serve only as templates and are destroyed afterwards.
    /// </summary>
    void Awake() {
        ListLights = new List<GameObject>();
        GameObject prefab = Instantiate(Resources.Load("Light")) as GameObject;
        for (int i = 0; i < MAX_LIGHT; i++) {
            GameObject clone = GameObject.Instantiate(prefab);
            clone.transform.parent = transform;
            clone.SetActive(true);
            ListLights.Add(clone);
        }
        GuideLight = Instantiate(Resources.Load("GuideLight")) as GameObject;
        GuideLight.name = "Guide Light";
        GuideLight.transform.parent = transform;
        Destroy(prefab);
        
        ListLightConners = new List<LightConnerController>();
        GameObject prefab_conner = Instantiate(Resources.Load("LightConner")) as GameObject;
        for (int i = 0; i < MAX_LIGHT * 2; i++) {
            GameObject clone = GameObject.Instantiate(prefab_conner);
            LightConnerController conner = clone.GetComponent<LightConnerController>();
            conner.transform.parent = transform;
            conner.gameObject.SetActive(true);
            ListLightConners.Add(conner);
        }
        Destroy(prefab_conner);
    }

    /// <summary>
    /// Resets the trace state for a new level and moves every pooled sprite to Utils.MAX_VECTOR3 so
    /// nothing from the previous level stays visible.
    /// </summary>
    public void Init() {
        TimeFocusTarget = 0f;
        IsReachedTarget = false;
        IsFocusTarget = false;
        LightIndex = 0;
        RefractIndex = MAX_LIGHT;
        GuideLight.SetActive(false);
        foreach (GameObject light in ListLights) {
            light.transform.position = Utils.MAX_VECTOR3;
        }
        foreach (LightConnerController conner in ListLightConners) {
            conner.transform.position = Utils.MAX_VECTOR3;
        }
    }

    private void Update() {
        if(!InGameController.Instance.IsPlaying) {
            return;
        }
        
        // Once the end of game has been triggered, the last traced beam stays frozen as it was.
        if (IsFocusTarget) {
            return;
        }

        ChauCayState state = InGameController.Instance.ChauCay.State;
        // This uses the result of the previous frame's trace, so the timer runs one frame behind
        // the drawn beam.
        if (IsReachedTarget) {
            TimeFocusTarget += Time.deltaTime;
            // While the target is lit, white light loads the life particle and red light the die
            // particle, unless ChauCay's State already matches that color.
            if(InGameController.Instance.CurrentLightColor == LightColor.WHITE && state != ChauCayState.LIGHT_WHITE) {
                InGameController.Instance.ChauCay.LoadLifeParticle();
            }
            
            if (InGameController.Instance.CurrentLightColor == LightColor.RED && state != ChauCayState.LIGHT_RED) {
                InGameController.Instance.ChauCay.LoadDieParticle();
            }

            // At 60 frames per second, about 240 frames in a row on the target exceed the 4
            // seconds; a white beam wins, any other color ends the game with false.
            if (TimeFocusTarget > TIME_WAIT_TARGET) {
                IsFocusTarget = true;
                if (InGameController.Instance.CurrentLightColor == LightColor.WHITE) {
                    InGameController.Instance.ChauCay.LoadWinParticle();
                    InGameController.Instance.OnEndGame(true, true);
                } else {
                    InGameController.Instance.OnEndGame(false, true);
                }
            }
        } else {
            // A miss restarts the timer and returns ChauCay to its normal particle with the win
            // animation off.
            TimeFocusTarget = 0f;
            InGameController.Instance.ChauCay.LoadNormalParticle();
            if (InGameController.Instance.ChauCay != null) {
                InGameController.Instance.ChauCay.GetComponent<Animator>().SetBool("win", false);
            }
        }

        // Every segment is hidden before tracing, so segments the new trace does not reach
        // disappear; the corners are parked at (100, 100, 0) instead.
        foreach (GameObject light in ListLights) {
            light.transform.position = Utils.MAX_VECTOR3;
        }

        foreach (LightConnerController conner in ListLightConners) {
            conner.transform.position = new Vector3(100f, 100f, 0f);
        }

        Vector3 dir = InGameController.Instance.CurrentMap.StartLight.transform.right;
        // Each trace starts again at segment 0 with no prism passed and no previous hit, along the
        // start light's right axis.
        LightIndex = 0;
        RefractIndex = MAX_LIGHT;
        Vector3 start_point = InGameController.Instance.CurrentMap.StartLight.transform.position;
        IsReachedTarget = false;
        LastHitObject = null;
        ObjectHasGuideLight = null;
        // Each pass draws one segment; the trace stops after 12 segments, at empty space, on a
        // Block or CuaKhoa object, or on the Target.
        while (LightIndex < MAX_LIGHT) {
            LastHitObject = Reflect(start_point, dir, out start_point, out dir);
            if (LastHitObject == null || LastHitObject.layer == LayerMask.NameToLayer("Block") || LastHitObject.layer == LayerMask.NameToLayer("CuaKhoa")) {
                // Turning the end corner off and on again triggers its OnDisable/OnEnable, and
                // UpdateColor refreshes it; this happens only when the end segment changes, for
                // example from segment 2 to segment 3.
                if (BackupLightIndex != LightIndex) {
                    ListLightConners[LightIndex].gameObject.SetActive(false);
                    ListLightConners[LightIndex].gameObject.SetActive(true);
                    ListLightConners[LightIndex].UpdateColor();
                    BackupLightIndex = LightIndex;
                }
                break;
            }
            if (LastHitObject.layer == LayerMask.NameToLayer("Target")) {
                if (BackupLightIndex != LightIndex) {
                    ListLightConners[LightIndex].gameObject.SetActive(false);
                    ListLightConners[LightIndex].gameObject.SetActive(true);
                    ListLightConners[LightIndex].UpdateColor();
                    BackupLightIndex = LightIndex;
                }
                IsReachedTarget = true;
                break;
            }
            // Reflect has already set start_point and dir for the next segment through its out
            // parameters.
            LightIndex++;
        }
    }

    /// <summary>
    /// Casts one ray from start_point along dir, draws the segment to the first relevant hit and
    /// returns that object; the out values give the next start and direction: the mirrored
    /// direction for Reflect, the prism's exit point with the same direction for Refract, and zero
    /// otherwise.
    /// </summary>
    private GameObject Reflect(Vector3 start_point, Vector3 dir, out Vector3 hit_point, out Vector3 reflection) {
        GameObject hit_object = null;
        RaycastHit2D[] hits = Physics2D.RaycastAll(start_point, dir, Mathf.Infinity);

        // With no hits both outputs are zero and null is returned, which ends the trace in Update.
        if (hits.Length == 0) {
            hit_point = Vector3.zero;
            reflection = Vector3.zero;
            return hit_object;
        }

        int index = 0;
        // Hits come sorted by distance; this skips hits on other layers and the object the
        // previous segment ended on, but the last hit is taken whatever it is.
        while (index < hits.Length - 1 && (hits[index].collider != null && hits[index].collider.gameObject.layer != LayerMask.NameToLayer("Reflect") && hits[index].collider.gameObject.layer != LayerMask.NameToLayer("Refract") && hits[index].collider.gameObject.layer != LayerMask.NameToLayer("Block") && hits[index].collider.gameObject.layer != LayerMask.NameToLayer("Target") && hits[index].collider.gameObject.layer != LayerMask.NameToLayer("CuaKhoa") || hits[index].collider.gameObject == LastHitObject)) { index++; }

        RaycastHit2D hit = hits[index];
        hit_object = hit.collider.gameObject;
        hit_point = hit.point;

        // Segments after the one that entered a prism are white; for example, if segment 1 entered
        // a prism, segments 2 and later are white whatever the start color.
        LightColor color =  LightIndex >= RefractIndex ? LightColor.WHITE : InGameController.Instance.CurrentMap.StartLightColor;
        // A color change on the target resets the hold timer and ChauCay's win animation so timing
        // restarts for the new color; the target's own animator is set to win on every frame it is
        // hit.
        if (hit_object.layer == LayerMask.NameToLayer("Target")) {
            if (InGameController.Instance.CurrentLightColor != color) {
                InGameController.Instance.CurrentLightColor = color;
                TimeFocusTarget = 0f;
                if (InGameController.Instance.ChauCay != null) {
                    InGameController.Instance.ChauCay.GetComponent<Animator>().SetBool("win", false);
                }
            }

            Animator anim = hits[index].collider.gameObject.GetComponent<Animator>();
            anim.SetBool("win", true);
        }

        // Zero-length segments, where the hit point equals the start point, are not drawn.
        Vector3 dir_center = hit_point - start_point;
        if (dir_center.magnitude > 0) {
            // A segment that starts at a prism's exit also gets a corner at its start.
            bool is_refract = LastHitObject != null && LastHitObject.layer == LayerMask.NameToLayer("Refract");
            CreateLight(start_point, hit_point, color, is_refract);
        }

        if (hit_object.layer == LayerMask.NameToLayer("Reflect")) {
            reflection = Vector3.Reflect(dir, hit.normal);
            // The slice preview runs only when slicing is allowed, this mirror is the first object
            // being sliced, and both slice hit points are set rather than Utils.MAX_VECTOR3.
            if (InGameController.Instance.SliceLine.IsCanSlice && InGameController.Instance.SliceLine.HasSlicingObject && hit_object == InGameController.Instance.SliceLine.ListSlicingObjects[0] && InGameController.Instance.SliceLine.ListSliceHitPoints[0] != Utils.MAX_VECTOR3 && InGameController.Instance.SliceLine.ListSliceHitPoints[1] != Utils.MAX_VECTOR3) {
                Vector3 slice_hit_point_0 = InGameController.Instance.SliceLine.ListSliceHitPoints[0];
                // The slice points take the ray's z so the distances below compare points in one
                // plane.
                Vector3 p1 = new Vector3(slice_hit_point_0.x, slice_hit_point_0.y, start_point.z);
                Vector3 slice_hit_point_1 = InGameController.Instance.SliceLine.ListSliceHitPoints[1];
                Vector3 p2 = new Vector3(slice_hit_point_1.x, slice_hit_point_1.y, start_point.z);

                ReflectController reflect = hit_object.GetComponent<ReflectController>();
                // When the mirror has ListArchors, the slice line extended 1000 units each way
                // must cross a line from the start point to at least one of them, by
                // Utils.LineIntersection; if it crosses none, the guide light is hidden and the
                // plain reflection is kept.
                if (reflect.ListArchors.Count > 0) {
                    Vector3 normalized = (p2 - p1).normalized;
                    bool is_cut_archor = false;
                    foreach (GameObject archor in reflect.ListArchors) {
                        Vector2 intersect = Vector2.zero;
                        bool intersected = Utils.LineIntersection(start_point, archor.transform.position, p1 - 1000f * normalized, p2 + 1000f * normalized, ref intersect);
                        if (intersected) {
                            is_cut_archor = true;
                            break;
                        }
                    }
                    
                    if (!is_cut_archor) {
                        GuideLight.SetActive(false);
                        return hit_object;
                    }
                }
                
                // Only the hit directly after the mirror (the mirror itself when none follows) is
                // checked, and the preview applies only when that hit is on the SliceLine layer.
                RaycastHit2D slice_hit = hits[Mathf.Min(index + 1, hits.Length - 1)];
                if (slice_hit.collider.gameObject.layer == LayerMask.NameToLayer("SliceLine")) {
                    // When SliceLine.ProcessPivot returns true for the start point, no preview is
                    // drawn and the guide light is left as it is.
                    if (InGameController.Instance.SliceLine.ProcessPivot(start_point)) {
                        return hit_object;
                    }

                    Vector3 hit_pos = new Vector3(slice_hit.point.x, slice_hit.point.y, start_point.z);
                    float distance1 = Vector3.Distance(p1, hit_pos);
                    float distance2 = Vector3.Distance(p2, hit_pos);
                    float diff = Vector3.Distance(p1, p2);

                    // The slice-line hit must be closer to both slice points than they are to each
                    // other; with p1 and p2 10 apart, a hit 3 from p1 and 7 from p2 passes, and a
                    // hit 12 from p1 fails.
                    if (distance1 < diff && distance2 < diff) {
                        // The guide light shows the beam mirrored off the slice line, starting at
                        // the hit.
                        Vector3 hit_reflect = Vector3.Reflect(dir, slice_hit.normal);
                        CreateGuideLight(hit_pos, hit_reflect);
                        ObjectHasGuideLight = hit_object;
                    } else if (hit_object != ObjectHasGuideLight) {
                        GuideLight.SetActive(false);
                    }
                } else if (hit_object != ObjectHasGuideLight) {
                    GuideLight.SetActive(false);
                }
            }
            return hit_object;
        } else if (hit_object.layer == LayerMask.NameToLayer("Refract")) {
            // Physics2D reports each collider once, at its entry. To find the prism's exit, the
            // code casts back from just before the next non-SliceLine hit, or from far along the ray
            // when nothing lies beyond. The first non-SliceLine hit of that back cast is the exit
            // face, which becomes the next start point with the direction unchanged.
            int index_refract = index + 1;
            while (index_refract < hits.Length && hits[index_refract].collider.gameObject.layer == LayerMask.NameToLayer("SliceLine")) { index_refract++; }
            Vector3 hit_refract_point = index_refract < hits.Length ? (Vector3)hits[index_refract].point : hit_point + dir * 1000f;
            
            RaycastHit2D[] hits_refract = Physics2D.RaycastAll(hit_refract_point - dir * 0.1f, -dir);
            int index_refract_exit = 0;
            while (hits_refract[index_refract_exit].collider.gameObject.layer == LayerMask.NameToLayer("SliceLine")) { index_refract_exit++; }
            hit_point = hits_refract[index_refract_exit].point;
            reflection = dir;

            // Marks this segment as the one entering the prism, so later segments in this trace
            // are white; the next Update resets it to MAX_LIGHT.
            RefractIndex = LightIndex;
            return hit_object;
        } else {
            // Any other layer returns a zero direction; Update stops the trace on Block, CuaKhoa
            // and Target.
            reflection = Vector3.zero;
            return hit_object;
        }
    }

    /// <summary>
    /// Stretches pooled sprite LightIndex along its x axis to the segment length, places it at
    /// start facing end, and colors it red for RED and white otherwise; corner LightIndex goes at
    /// the end.
    /// </summary>
    private void CreateLight(Vector3 start, Vector3 end, LightColor light_color, bool is_refract) {
        Vector3 dir = end - start;
        GameObject light = ListLights[LightIndex];
        light.transform.localScale = new Vector3(dir.magnitude, 1f, 1f);
        light.transform.localRotation = Quaternion.identity;
        light.transform.position = start;
        light.transform.right = dir;
        light.GetComponent<SpriteRenderer>().color = light_color == LightColor.RED ? InGameController.Instance.LIGHT_RED_COLOR : InGameController.Instance.LIGHT_WHITE_COLOR;

        LightConnerController conner = ListLightConners[LightIndex];
        conner.transform.localRotation = Quaternion.identity;
        conner.transform.position = end;
        conner.SetColor(light_color);

        // Extra corners come from the upper half of the pool, MAX_LIGHT + LightIndex, so they
        // never share an entry with end corners.
        if (is_refract) {
            LightConnerController conner_refract = ListLightConners[MAX_LIGHT + LightIndex];
            conner_refract.transform.localRotation = Quaternion.identity;
            conner_refract.transform.position = start;
            conner_refract.SetColor(light_color);
        }
    }

    private void CreateGuideLight(Vector3 start, Vector3 dir) {
        GuideLight.SetActive(true);
        LineRenderer line = GuideLight.GetComponent<LineRenderer>();
        line.SetPosition(0, start);
        line.SetPosition(1, start + dir.normalized * 6f);
    }
}
