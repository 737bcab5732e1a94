/*
 * Combines the listed GameObjects under this object through RuntimeMeshBatcher and destroys the
 * source objects. UncombineMeshes passes the created parent back to the batcher and destroys it.
 */
using UnityEngine;

public class DORNEMEX_MeshCombiner : MonoBehaviour {

    [SerializeField]
    private GameObject[] meshes_to_be_combined;
    /// <summary>
    /// Set only by CombineMeshes, so UncombineMeshes depends on a combine having run first.
    /// </summary>
    private GameObject _rmbParent;

    public void UncombineMeshes()
    {
        RuntimeMeshBatcher.UncombineMeshes(_rmbParent);
        DestroyImmediate(_rmbParent);
    }

    public void DoCombineMeshes()
    {
        CombineMeshes(meshes_to_be_combined);
    }

    private void CombineMeshes(GameObject[] meshes_to_be_combined)
    {
        _rmbParent = RuntimeMeshBatcher.CombineMeshes(gameObject,meshes_to_be_combined, false, false, false, MeshBatcherGridType.Grid2D, 0);

        for (int i = meshes_to_be_combined.Length - 1; i >= 0; i--)
        {
            DestroyImmediate(meshes_to_be_combined[i]);
        }
    }

}
