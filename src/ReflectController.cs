/*
 * A sliced object that also runs in the editor; after the base material setup, it gives ball
 * meshes the material loaded from Resources at Misc/kimcuong.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ReflectController : SlicedObject {

    public override void SetMaterial()
    {
        base.SetMaterial();
        if (MeshType == MeshType.MESH_BALL)
        {
            MeshRenderer mr = GetComponent<MeshRenderer>();
            Material m = Resources.Load("Misc/kimcuong", typeof(Material)) as Material;
            mr.material = m;
        }
    }
}
