/*
 * Defines the demo screen's message types and the handler that reacts to them. A race notification
 * carries the chosen DemoInfo, and the handler applies it to the selected drivers and track
 * settings and records an accept result. An exit notification records a back result with
 * please_quit set. The outcome is left in the public retval field.
 */
using UnityEngine;
using System.Collections;
using DORNEMEX.GameState;
using static DORNEMEX.GameState.TrackSettings;

namespace DORNEMEX.UI.Screens.Common_Demo
{
    // command/travel back to us
    public class Common_DemoScreenCommand : ScreenCommand
    {
    }

    // notification to return from us
    public class Common_DemoScreenNotification : ScreenNotification
    {
    }

    public class Common_DemoScreenRaceNotification : Common_DemoScreenNotification
    {
        public DemoInfo demoInfo;

        public Common_DemoScreenRaceNotification(DemoInfo demo_info)
        {
            demoInfo = demo_info;
        }
    }

    public class Common_DemoScreenExitNotification : Common_DemoScreenNotification
    {
    }

    public class Common_DemoScreenReturn : HandlerReturn
    {
        /// <summary>
        /// True only on the exit path; the race path sets it false.
        /// </summary>
        public bool please_quit;

        public Common_DemoScreenReturn(HandlerAction action_to_exit)
            : base( action_to_exit )
        {
        }
    }

    public class Common_DemoHandler : AScreenHandler<Common_DemoScreenCommand, Common_DemoScreenNotification>
    {
        public Common_DemoScreenReturn retval;

        public Common_DemoHandler()
            : base(typeof(Common_Demo).ToString())
        {
        }

        protected override IEnumerator HandleNotify(Common_DemoScreenNotification msg)
        {
            if(msg is Common_DemoScreenRaceNotification) {
                var cmd = (Common_DemoScreenRaceNotification)msg;
                ISelectedDrivers drivers = GameState.GSProxy.gameState.GetSelectedDrivers();
                CarAppearanceId super_metro_id = CarAppearanceManager.
                    GetDefaultCarAppearanceForPersona(cmd.demoInfo.persona.id);
                // Driver slot 0 gets the demo persona together with that persona's default
                // appearance.
                drivers.Set(0, cmd.demoInfo.persona.id, super_metro_id);
                Data settings_data = GameState.GSProxy.gameState.
                    GetTrackSettingsData();
                // With no track settings data, the demo speed rating is not applied.
                if(settings_data != null) {
                    settings_data.custom_ai = cmd.demoInfo.speedRating;
                }
                retval = new Common_DemoScreenReturn(HandlerAction.HA_ACCEPT);
                retval.please_quit = false;
            } else if(msg is Common_DemoScreenExitNotification) {
                retval = new Common_DemoScreenReturn(HandlerAction.HA_BACK);
                retval.please_quit = true;
            }
            // Reached for every notification; one of neither subtype still exits and leaves retval
            // as it was.
            Exit();
            yield break;
        }
    }
}
