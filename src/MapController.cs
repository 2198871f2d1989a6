/*
 * Prepares a loaded map: hides the start light, moves Archor, Reflect and Refract objects to local
 * z −2, makes Reflect and Refract bodies kinematic, converts their sprites through SpriteSlicer2D,
 * destroys the original sprite objects, and links each CuaKhoa to the CongTac with the same ID.
 * Init searches the whole scene with FindObjectsOfType, so it touches every matching active
 * object, not only those under this map.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapController : MonoBehaviour {
    public List<int> MaxSlice;
    public GameObject StartLight;
    public LightColor StartLightColor;

    /// <summary>
    /// Values serialized on the component replace these defaults of 10, 6 and 3.
    /// </summary>
    public MapController() {
        MaxSlice = new List<int>();
        MaxSlice.Add(10);
        MaxSlice.Add(6);
        MaxSlice.Add(3);
    }

    public void Init() {
        StartLight.SetActive(false);

        ColliderToMesh[] collider_to_meshes = FindObjectsOfType<ColliderToMesh>();
        foreach(ColliderToMesh collider_to_mesh in collider_to_meshes) {
            if(collider_to_mesh.gameObject.layer == LayerMask.NameToLayer("Archor")) {
                Vector3 local_position = collider_to_mesh.transform.localPosition;
                local_position.z = -2f;
                collider_to_mesh.transform.localPosition = local_position;
            }
        }

        SlicedObject[] sliced_objects = FindObjectsOfType<SlicedObject>();
        foreach(SlicedObject sliced_object in sliced_objects) {
            if(sliced_object.gameObject.layer == LayerMask.NameToLayer("Reflect") || sliced_object.gameObject.layer == LayerMask.NameToLayer("Refract")) {
                Vector3 local_position = sliced_object.transform.localPosition;
                local_position.z = -2f;
                sliced_object.transform.localPosition = local_position;
                sliced_object.GetComponent<Rigidbody2D>().isKinematic = true;
            }
        }

        // Sprites are collected first and destroyed in a separate pass, so no object is destroyed
        // while the array is being converted.
        SpriteRenderer[] srs = FindObjectsOfType<SpriteRenderer>();
        List<GameObject> to_delete_objs = new List<GameObject>();
        for (int i = 0; i < srs.Length; i++) {
            SpriteRenderer sr = srs[i];
            if (sr.gameObject.layer == LayerMask.NameToLayer("Reflect") || sr.gameObject.layer == LayerMask.NameToLayer("Refract")) {
                sr.sortingOrder = 3;
                SpriteSlicer2D.ConvertSprite(sr);
                to_delete_objs.Add(sr.gameObject);
            } else if(sr.gameObject.layer == LayerMask.NameToLayer("Block")) {
                sr.sortingOrder = 2;
            }
        }

        foreach (GameObject obj in to_delete_objs) {
            // DestroyImmediate removes the objects at once, so the later FindObjectsOfType calls
            // in this Init no longer find them.
            DestroyImmediate(obj);
        }

        // Each CongTac's list is replaced first, so running Init again does not add each CuaKhoa
        // twice.
        CongTacController[] congtacs = FindObjectsOfType<CongTacController>();
        foreach (CongTacController congtac in congtacs) {
            congtac.ListCuaKhoas = new List<CuaKhoaController>();
        }
        CuaKhoaController[] cua_khoas = FindObjectsOfType<CuaKhoaController>();
        foreach (CuaKhoaController cua_khoa in cua_khoas) {
            // Several CuaKhoa may share one ID and so join the same CongTac's list.
            CongTacController congtac = congtacs.FirstOrDefault(c => c.ID == cua_khoa.ID);
            congtac.ListCuaKhoas.Add(cua_khoa);
        }
    }
}
