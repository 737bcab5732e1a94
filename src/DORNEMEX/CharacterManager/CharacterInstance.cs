/*
 * Component on a spawned character that records whether it is a star driver and owns a
 * MaterialManager whose materials are destroyed along with the object. Play, Hide and Show have
 * empty bodies, so those interface calls do nothing.
 */
using UnityEngine;
using DORNEMEX.Utility;

namespace DORNEMEX.CharacterManager
{
    public class CharacterInstance : MonoBehaviour, ICharacterInstance
    {
        MaterialManager<SkinnedMeshRenderer> m_material_manager;
        bool m_is_star;

        public void SetMaterialManager(MaterialManager<SkinnedMeshRenderer> material_manager)
        {
            m_material_manager = material_manager;
        }

        void ICharacterInstance.Play()
        {
        }

        void ICharacterInstance.Hide()
        {

        }

        void ICharacterInstance.Show()
        {

        }

        GameObject ICharacterInstance.GetGameObject()
        {
            return gameObject;
        }

        public void SetIsStar(bool b)
        {
            m_is_star = b;
        }

        bool ICharacterInstance.IsStarDriver()
        {
            return m_is_star;
        }

        void OnDestroy()
        {
            // SetMaterialManager must have been called before the object is destroyed, since this
            // dereferences the stored manager.
            m_material_manager.DestroyMaterials();
        }
    }
}
