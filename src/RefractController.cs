/*
 * A sliced object that also runs in the editor; after the base material setup, it gives ball
 * meshes the material loaded from Resources at Misc/khucxa.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RefractController : SlicedObject {

    public override void SetMaterial()
    {
        base.SetMaterial();
        if (MeshType == MeshType.MESH_BALL)
        {
            MeshRenderer mr = GetComponent<MeshRenderer>();
            Material m = Resources.Load("Misc/khucxa", typeof(Material)) as Material;
            mr.material = m;
        }
    }
}
