/*
 * Wraps every renderer of type RendererType under a GameObject, inactive ones included, and swaps
 * textures or materials on them by material-name prefix. A texture swap clones the matching
 * material, and each clone is marked as owned in its slot. Owned clones are destroyed when that
 * slot is swapped again or when DestroyMaterials runs. Materials passed to SwapMaterial are stored
 * as given and are never destroyed here. After DestroyMaterials the manager holds no renderers, so
 * later swaps do nothing.
 */
namespace DORNEMEX.Utility
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

    public class MaterialManager<RendererType> where RendererType : Renderer
    {
        /// <summary>
        /// Tracks one renderer's material array and which slots hold copies this tracker created.
        /// </summary>
        private class RendererMaterialManager<T> where T : Renderer
        {
            private T m_renderer;
            private Material[] m_materials;
            /// <summary>
            /// Parallel to m_materials: true where the slot holds a clone made by SwapTexture,
            /// which is the only kind of material this class destroys.
            /// </summary>
            private bool[] m_mat_ownership;

            public RendererMaterialManager(T mr)
            {
                m_renderer = mr;
                // Reading sharedMaterials does not instantiate copies the way reading materials
                // does in Unity. Every slot starts out as not owned.
                m_materials = mr.sharedMaterials;
                m_mat_ownership = new bool[m_materials.Length];
            }

            /// <summary>
            /// Destroys the materials this class created and drops the references.
            /// </summary>
            public void DestroyMaterials()
            {
                for (int i = 0; i < m_materials.Length; ++i)
                {
                    // Passing true to DestroyImmediate also allows material assets to be
                    // destroyed.
                    if (m_mat_ownership[i] && m_materials[i] != null)
                        GameObject.DestroyImmediate(m_materials[i], true);
                }
                m_renderer = null;
                m_materials = null;
            }

            public void SwapTexture(string mat_name, Texture t, string tex_name)
            {
                List<Material> mats_to_destroy = new List<Material>(m_materials.Length);

                for (int i = 0; i < m_materials.Length; ++i)
                {
                    // Matching is by name prefix, so "Car" matches both "Car" and "CarBody", and
                    // every matching slot is swapped.
                    if (m_materials[i] != null && m_materials[i].name.StartsWith(mat_name))
                    {
                        if (m_mat_ownership[i])
                        { // only want to destroy our own materials. otherwise,we might be destroying a shared material that maybe another renderer still wants to hold onto!
                            mats_to_destroy.Add(m_materials[i]);
                        }

                        // The clone gets the texture: a null tex_name sets mainTexture, otherwise
                        // the named texture property is set.
                        Material mat = new Material(m_materials[i]);
                    	if (tex_name == null)
                    		mat.mainTexture = t;
                    	else
                    		mat.SetTexture(tex_name, t);

                        m_materials[i] = mat;
                        m_mat_ownership[i] = true;
                    }
                }

                // The renderer receives the new array before the old owned clones are destroyed,
                // so it never points at a destroyed material.
                m_renderer.materials = m_materials;

                for (int i = 0; i < mats_to_destroy.Count; ++i)
                    GameObject.DestroyImmediate(mats_to_destroy[i], true);
            }
            public void SwapMaterial(string name, Material mat)
            {
                for (int i = 0; i < m_materials.Length; ++i)
                {
                    if (m_materials[i] != null && m_materials[i].name.StartsWith(name))
                    {
                        // The caller's material is stored without copying, so the slot is no
                        // longer marked as owned.
                        m_materials[i] = mat;
                        m_mat_ownership[i] = false;
                    }
                }

                m_renderer.materials = m_materials;
            }
        }

        private List<RendererMaterialManager<RendererType>> m_rm_list = new List<RendererMaterialManager<RendererType>>();

        public MaterialManager(GameObject obj)
        {
            // Passing true includes inactive children. Each renderer gets its own tracker holding
            // its current shared materials.
            RendererType[] rends = obj.GetComponentsInChildren<RendererType>(true);
            foreach (RendererType r in rends)
            {
                RendererMaterialManager<RendererType> rmm = new RendererMaterialManager<RendererType>(r);
                m_rm_list.Add(rmm);
            }
        }

		public void SwapTexture(string mat_name, Texture t, string tex_name = null)
		{
			for (int r = 0; r < m_rm_list.Count; ++r)
			{
				m_rm_list[r].SwapTexture(mat_name, t, tex_name);
			}
		}
        public void SwapMaterial(string name, Material mat)
        {
            for (int r = 0; r < m_rm_list.Count; ++r)
            {
                m_rm_list[r].SwapMaterial(name, mat);
            }
        }

        public void DestroyMaterials()
        {
            for (int r = 0; r < m_rm_list.Count; ++r)
            {
                m_rm_list[r].DestroyMaterials();
            }

            // Clearing the list makes later SwapTexture and SwapMaterial calls do nothing.
            m_rm_list.Clear();
        }
	}
}
