// Stands in for the runtime mesh batcher add-on (RuntimeMeshBatcher): the batch holds copies of the objects, not merged meshes.
using UnityEngine;

/// <summary>
/// Gathers the meshes of several objects under one new object below a root, so they draw as one
/// batch, and hands them back to the root when the batch is undone. The grid and flag arguments
/// choose how the batch is split and built; the copies here stay whole.
/// </summary>
public static class RuntimeMeshBatcher
{
	public static GameObject CombineMeshes(GameObject root, GameObject[] objects, bool keep_colliders, bool keep_scripts, bool add_lightmap_uvs, MeshBatcherGridType grid_type, int grid_size)
	{
		var batch = new GameObject(root.name + " (batch)");
		batch.transform.SetParent(root.transform, false);
		for (int i = 0; i < objects.Length; i++)
		{
			GameObject copy = Object.Instantiate(objects[i], objects[i].transform.position, objects[i].transform.rotation);
			copy.transform.SetParent(batch.transform, true);
		}
		return batch;
	}

	public static void UncombineMeshes(GameObject batch)
	{
		Transform root = batch.transform.parent;
		while (batch.transform.childCount > 0)
			batch.transform.GetChild(0).SetParent(root, true);
	}
}
