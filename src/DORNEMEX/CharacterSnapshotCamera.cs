/*
 * Supplies a shared camera prefab and a factory for fixed-size 512x512 snapshot textures.
 * InstaniateCamPrefab reads m_cam_prefab through the singleton Instance, so the component must be
 * set up before that call. CreateSnapshotTexture needs no instance.
 */
using UnityEngine;
using DORNEMEX.Types;

namespace DORNEMEX
{
	// dumb ass class to save on prefabbing these things
	public class CharacterSnapshotCamera : MonoSingleton<CharacterSnapshotCamera>
	{
		public enum TextureUsage
		{
			SAVE,
			LOAD
		};

		const int SNAPSHOT_W = 512;
		const int SNAPSHOT_H = 512;
		const bool SNAPSHOT_MIPS = true;
		const bool SNAPSHOT_LINEAR = true;

		[SerializeField]
		GameObject m_cam_prefab = null;


		public static Camera InstaniateCamPrefab()
		{
			// Each call makes a new copy of the prefab. GetComponent returns null if that prefab
			// has no Camera on its root object.
			GameObject ct = GameObject.Instantiate<GameObject>(Instance.m_cam_prefab);
            Camera cam = ct.GetComponent <Camera>();
            return cam;
		}

		public static Texture2D CreateSnapshotTexture(TextureUsage u)
		{
			// SAVE gets uncompressed ARGB32. Every other usage, which is only LOAD here, gets
			// block-compressed DXT5. Both are created with mipmaps and the linear flag on.
			var format = (u == TextureUsage.SAVE) ? TextureFormat.ARGB32 : TextureFormat.DXT5;
			Texture2D t = new Texture2D(SNAPSHOT_W, SNAPSHOT_H, format, CharacterSnapshotCamera.SNAPSHOT_MIPS, CharacterSnapshotCamera.SNAPSHOT_LINEAR);
			t.name = "SnapshotTexture";
			return t;
		}



	}
}
