using UnityEngine;
using DORNEMEX.GameState;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Styles;
using DORNEMEX.UI.Screens.Multiplayer_Lobby;
using DORNEMEX.UI.Screens.Multiplayer_ErrorProperties;
using DORNEMEX.UI.Utility;
using DORNEMEX.UI.UISoundPlayer;
using DORNEMEX.UI.Sprites;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Toolkit.Utils;
using DORNEMEX.UI.MachUI.HandlerArguments;

namespace DORNEMEX.UI.Screens.Multiplayer_RollingSeasonUpdate
{
    /// <summary>
    /// Payload for the "SetUserName" message; its fields match what Set_Player_Name takes.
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
