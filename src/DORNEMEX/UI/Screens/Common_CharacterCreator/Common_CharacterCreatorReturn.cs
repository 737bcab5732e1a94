/*
 * Result of the character creator. EXIT is its only ReturnValue, and the constructor passes the
 * HandlerAction to the HandlerReturn base.
 */
using DORNEMEX.UI.MachUI;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Common_CharacterCreator
{
    public class Common_CharacterCreatorReturn : HandlerReturn
    {
        public enum ReturnValue
        {
            EXIT
        };

        public ReturnValue selection = ReturnValue.EXIT;

        public Common_CharacterCreatorReturn(HandlerAction action_to_exit)
            : base(action_to_exit)
        {
        }
    }
}
