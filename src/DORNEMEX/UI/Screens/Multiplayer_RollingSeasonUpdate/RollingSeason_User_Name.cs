using UnityEngine;
using DORNEMEX.GameState;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.Screens.Multiplayer_RollingSeasonUpdate
{
    /// <summary>
    /// Carries the local user's display name and verified flag to the rolling-season screen through
    /// its "SetUserName" action.
    /// </summary>
    public struct RollingSeason_User_Name
    {
        public string name;
        public bool is_verified;

        public RollingSeason_User_Name( string _name, bool isVerified )
        {
            this.name = _name;
            this.is_verified = isVerified;
        }
    }
}
