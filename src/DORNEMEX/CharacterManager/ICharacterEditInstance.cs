/*
 * Declares an editor character handle that shows, hides, updates from a CharacterState and turns
 * its head.
 */
using UnityEngine;

namespace DORNEMEX.CharacterManager
{
    public interface ICharacterEditInstance
    {
        void Hide();
        void Show();
        GameObject GetGameObject();
        void UpdateCharacter(CharacterState character_state);
        void TurnHeadSide();
        void TurnHeadFront();
    }
}
