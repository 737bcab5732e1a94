/*
 * Declares a single call that updates a character from UpdateCharacterParams.
 */
using ProtoBuf;

namespace DORNEMEX.CharacterManager
{
    public interface ICharacterInstanceManager
    {
        void UpdateCharacter(UpdateCharacterParams ucp);
    }
}
