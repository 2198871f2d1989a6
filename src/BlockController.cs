/*
 * Switches a block between a mesh drawn from its polygon collider and a plain sprite by adding and
 * removing components. Mesh blocks get the same material from Resources in both Start and
 * SetMeshType. MESH_BALL matches neither branch, so it changes only the stored type.
 */
using UnityEngine;

public enum MeshType
{
    MESH,
    SPRITE,
    MESH_BALL,
}

public class BlockController : MonoBehaviour
{
    [HideInInspector]
    public MeshType MeshType;

	void Start()
	{
        if (MeshType == MeshType.MESH)
        {
            MeshRenderer mesh_render = GetComponent<MeshRenderer>();
            Material material = Resources.Load("Misc/chanduong", typeof(Material)) as Material;
            mesh_render.material = material;
        }
	}

    public void SetMeshType(MeshType mesh_type)
    {
        MeshType = mesh_type;
        if (MeshType == MeshType.MESH)
        {
            // A GameObject holds one Renderer, so the SpriteRenderer must be gone immediately,
            // before ColliderToMesh pulls in a MeshRenderer through RequireComponent.
            DestroyImmediate(GetComponent<SpriteRenderer>());
            gameObject.AddComponent<ColliderToMesh>();

            MeshRenderer mesh_render = GetComponent<MeshRenderer>();
            Material material = Resources.Load("Misc/chanduong", typeof(Material)) as Material;
            mesh_render.material = material;
        }
        else if (MeshType == MeshType.SPRITE)
        {
            // ColliderToMesh goes first because its RequireComponent would block removing the
            // MeshFilter and MeshRenderer.
            DestroyImmediate(GetComponent<ColliderToMesh>());
            DestroyImmediate(GetComponent<MeshFilter>());
            DestroyImmediate(GetComponent<MeshRenderer>());
            gameObject.AddComponent<SpriteRenderer>();
        }
    }
}
