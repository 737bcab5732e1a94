/*
 * Two grid kinds for the mesh batcher: Grid2D is 0 and Grid3D is 1.
 */
using UnityEngine;

public enum MeshBatcherGridType {
	Grid2D = 0, Grid3D
};
