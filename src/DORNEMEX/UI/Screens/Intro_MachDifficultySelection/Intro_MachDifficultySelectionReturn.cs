/*
 * Return value of the difficulty handler. When selection is not set, as in the exit value, it
 * stays NORMAL, the enum's first member.
 */
namespace DORNEMEX.UI.Screens.Intro_MachDifficultySelection
{
    using DORNEMEX.UI.MachUI;

    public class Intro_MachDifficultySelectionReturn : HandlerReturn
    {
        public ReturnValue selection;

        public enum ReturnValue
        {
            NORMAL,
            EXPERT
        }

        public Intro_MachDifficultySelectionReturn(HandlerAction action_to_exit) : base(action_to_exit)
        {
        }
    }
}
