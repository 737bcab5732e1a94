/*
 * Character shown while editing. The spawning code hands in its head, hair, body, hat and
 * MaterialManager through the setters, and UpdateCharacter bundles these with a CharacterState and
 * passes them to the instance manager set by SetEditInstanceManager. Head turns run through the
 * Animator on layer 1, one pending coroutine at a time. Destroying the object destroys its
 * materials and asks Unity to unload unused assets.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using DORNEMEX.Utility;
using System.Collections.Generic;

namespace DORNEMEX.CharacterManager
{
    public class CharacterEditInstance : MonoBehaviour, ICharacterEditInstance
    {
        const int HEAD_TURN_LAYER = 1;
        const float TURN_HEAD_DELAY = 0.3f;
        const string TRIGGER_TURN_HEAD_SIDE = "headTurn_L";
        const string TRIGGER_TURN_HEAD_FRONT = "headTurn_R";

        GameObject m_head;
        GameObject m_body;
        GameObject[] m_hair;
        GameObject m_hat;
        MaterialManager<SkinnedMeshRenderer> m_material_manager;
        ICharacterInstanceManager m_character_instance_manager;

        /// <summary>
        /// Changes only when a turn trigger actually fires, not when a turn is requested.
        /// </summary>
        bool m_head_is_forward = true;
        IEnumerator m_head_turn_coroutine;

        string IDLE_TAG = "head_forward_idle_state";
        string TURNED_IDLE_TAG = "head_turned_idle_state";

        public void SetMaterialManager(MaterialManager<SkinnedMeshRenderer> material_manager)
        {
            m_material_manager = material_manager;
        }

        public void SetHead(GameObject head)
        {
            m_head = head;
        }

        public void SetHair(GameObject[] hair)
        {
            m_hair = hair;
        }

        public void SetBody(GameObject body)
        {
            m_body = body;
        }

        public void SetHat(GameObject hat)
        {
            m_hat = hat;
        }

        public void SetEditInstanceManager(ICharacterInstanceManager character_instance_manager)
        {
            m_character_instance_manager = character_instance_manager;
        }

        void ICharacterEditInstance.Hide()
        {
            gameObject.SetActive(false);
        }

        void ICharacterEditInstance.Show()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// SetEditInstanceManager must have been called before this, since the bundled parameters
        /// go straight to that manager.
        /// </summary>
        void ICharacterEditInstance.UpdateCharacter(CharacterState character_state)
        {
            UpdateCharacterParams update_params = new UpdateCharacterParams();
            update_params.characterState = character_state;
            update_params.materialManager = m_material_manager;

            update_params.head = m_head;
            update_params.hair = m_hair;
            update_params.body = m_body;
            update_params.hat = m_hat;
            m_character_instance_manager.UpdateCharacter(update_params);
        }

        void ICharacterEditInstance.TurnHeadSide()
        {
            // A side turn is scheduled only from the forward state. Because the flag changes only
            // when the trigger fires, a TurnHeadFront call while this turn is still waiting sees
            // the head as forward and cancels it instead.
            if (m_head_is_forward)
            {
                m_head_turn_coroutine = wait_and_turn_head(IDLE_TAG, TRIGGER_TURN_HEAD_SIDE, false);
                StartCoroutine(m_head_turn_coroutine);
            }
            else
            {
                StopCoroutine(m_head_turn_coroutine);
                m_head_turn_coroutine = null;
            }
        }

        void ICharacterEditInstance.TurnHeadFront()
        {
            if (!m_head_is_forward)
            {
                m_head_turn_coroutine = wait_and_turn_head(TURNED_IDLE_TAG, TRIGGER_TURN_HEAD_FRONT, true);
                StartCoroutine(m_head_turn_coroutine);
            }
            else
            {
                StopCoroutine(m_head_turn_coroutine);
                m_head_turn_coroutine = null;
            }
        }

        /// <summary>
        /// Waits TURN_HEAD_DELAY (0.3 s), then checks every frame until layer 1's current state
        /// carries the given tag, so the trigger fires only from the matching idle state. It then
        /// records the new direction, fires the trigger and clears the pending handle.
        /// </summary>
        IEnumerator wait_and_turn_head(string tag, string trigger_name, bool head_is_forward)
        {
            yield return new WaitForSeconds(TURN_HEAD_DELAY);

            Animator animator = gameObject.GetComponent<Animator>();
            while (!animator.GetCurrentAnimatorStateInfo(HEAD_TURN_LAYER).IsTag(tag))
            {
                yield return null;
            }

            m_head_is_forward = head_is_forward;
            animator.SetTrigger(trigger_name);
            m_head_turn_coroutine = null;
        }

        GameObject ICharacterEditInstance.GetGameObject()
        {
            return gameObject;
        }

        void OnDestroy()
        {
            // Requires SetMaterialManager to have been called; the following call then asks Unity
            // to free assets no longer referenced once these materials are gone.
            m_material_manager.DestroyMaterials();
            Resources.UnloadUnusedAssets();
        }
    }
}
