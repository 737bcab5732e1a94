/*
 * Polls input each frame for the difficulty screen. Left and right forward to the screen's select
 * actions. Accept reads GetSelection, sets NORMAL for 0 or EXPERT for any other value, returns
 * HA_ACCEPT and ends the loop.
 */
namespace DORNEMEX.UI.Screens.Intro_MachDifficultySelection
{
    using DORNEMEX.UI.MachUI;
    using System.Collections;

    public class Intro_MachDifficultySelectionHandler : AMachScreenHandler<Intro_MachDifficultySelectionReturn>
    {
        public Intro_MachDifficultySelectionHandler() : base(typeof(Intro_MachDifficultySelection).ToString(), HandlerAction.HA_PRESENT)
        {
        }

        protected override IEnumerator mach_update()
        {
            bool m_should_exit = false;
            while (!m_should_exit)
            {
                // Left and right are independent checks, so both may run in one pass.
                if (m_input_state.LEFT)
                {
                    yield return this.m_screen.DoAction("SelectLeft");
                }
                if (m_input_state.RIGHT)
                {
                    yield return this.m_screen.DoAction("SelectRight");
                }
                if (m_input_state.ACCEPT_BTN)
                {
                    Intro_MachDifficultySelectionReturn ret_val = new Intro_MachDifficultySelectionReturn(HandlerAction.HA_ACCEPT);
                    if (m_screen.GetValue<int>("GetSelection") == 0)
                    {
                        //Normal AI
                        ret_val.selection = Intro_MachDifficultySelectionReturn.ReturnValue.NORMAL;
                    }
                    else
                    {
                        ret_val.selection = Intro_MachDifficultySelectionReturn.ReturnValue.EXPERT;
                    }
                    SetReturnValue(ret_val);
                    m_should_exit = true;
                }
                // The loop yields a frame on every pass, including the pass that accepts.
                yield return null;
            }
        }

        public override Intro_MachDifficultySelectionReturn GetExitValue()
        {
            return new Intro_MachDifficultySelectionReturn(HandlerAction.HA_EXIT);
        }
    }
 
}
