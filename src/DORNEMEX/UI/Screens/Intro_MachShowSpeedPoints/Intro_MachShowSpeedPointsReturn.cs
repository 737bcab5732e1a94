/*
 * Return value of the speed points handler, holding only the exit action.
 */
namespace DORNEMEX.UI.Screens.Intro_MachShowSpeedPoints
{
    using DORNEMEX.UI.MachUI;


    public class Intro_MachShowSpeedPointsReturn : HandlerReturn
    {
        public Intro_MachShowSpeedPointsReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {
        }
    }
}
