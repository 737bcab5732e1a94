/*
 * Declares a popup variant of the Common_MachAdjustSettings screen that adds no members and
 * inherits all its behaviour.
 */
using UnityEngine;

using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.Elements;

using DORNEMEX.GameState;
using static DORNEMEX.GameState.TrackSettings;
using static DORNEMEX.GameState.Settings;
using DORNEMEX.Utility.MemCard;


namespace DORNEMEX.UI.Screens.Common_MachAdjustSettings
{
  public class Common_MachAdjustSettings_Popup : Common_MachAdjustSettings
  {
  }
}
