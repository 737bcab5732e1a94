/*
 * Swaps textures or materials by material name on this GameObject's renderers through a
 * MaterialManager, which is created on the first swap call. When the component is destroyed, the
 * manager destroys its materials, but only if a swap ever created the manager.
 */
using UnityEngine;
using UnityEngine.UI;
using DORNEMEX;

namespace DORNEMEX.Utility
{
    public class TextureSwapper : MonoBehaviour
    {
        private MaterialManager<Renderer> m_matman = null;

        public void SetTexture(string mat_name, Texture t)
        {
            if (m_matman == null) m_matman = new MaterialManager<Renderer>(this.gameObject);
            m_matman.SwapTexture(mat_name, t);
        }

        public void SetMaterial(string mat_name, Material m)
        {
            if (m_matman == null) m_matman = new MaterialManager<Renderer>(this.gameObject);
            m_matman.SwapMaterial(mat_name, m);
        }

        private void OnDestroy()
        {
            if (m_matman != null)
            {
                m_matman.DestroyMaterials();
            }
        }
    }
}
