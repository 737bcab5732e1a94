/*
 * Drives the contract confirmation screen. The constructor stores the team to show and the driver
 * id whose car number is displayed. mach_init builds a persona list from the team's members plus a
 * CustomPlayerPersona. mach_transition_on then pushes the team display and the car-number sprite,
 * found through that list, to the screen before the base transition plays, so mach_init must run
 * first. mach_update waits for accept or cancel and exposes the outcome both through
 * SetReturnValue and the public retval field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Career_ContractConfirmation
{
    public class Career_ContractConfirmationReturn : HandlerReturn
    {
        /// <summary>
        /// True only when the player accepts; cancel and exit returns leave it false.
        /// </summary>
        public bool accept;
        public Career_ContractConfirmationReturn(HandlerAction action_to_exit):base(action_to_exit) {}
    }

    public class Career_ContractConfirmationHandler : AMachScreenHandler<Career_ContractConfirmationReturn>
    {
        //Input
        private TeamDisplay m_team_display = null;
        private PersonaId m_driver_num;
        //Output
        public Career_ContractConfirmationReturn retval = null;

        private IPersonaList m_persona_list;
        
        public Career_ContractConfirmationHandler(TeamDisplay displayParams, PersonaId driverNum)
            :
            base (typeof(Career_ContractConfirmation).ToString(), HandlerAction.HA_PRESENT)
        {
            m_team_display = displayParams;
            m_driver_num = driverNum;
        }
        
        protected override void mach_init()
        {
            base.mach_init();
            create_persona_list();
        }
        
        protected override IEnumerator mach_transition_on()
        {
            m_screen.DoImmediateAction<TeamDisplay>("SetDisplay", m_team_display);
            // The driver id is resolved through m_persona_list, so it has to belong to a team
            // member or to the player persona added in create_persona_list.
            m_screen.DoImmediateAction<Sprite>("SetCarNum", PersonaAssetWarehouse.GetCarNumberImage(get_persona_by_id(m_driver_num)));

            yield return base.mach_transition_on();
        }
        
        protected override IEnumerator mach_update()
        {
            bool exit = false;
            while (!exit)
            {
                if (m_input_state.ACCEPT_BTN)
                {
                    retval = new Career_ContractConfirmationReturn(HandlerAction.HA_ACCEPT);
                    retval.accept = true;
                    exit = true;

                    // Only the accept path also tells the screen to skip its off transition;
                    // cancel keeps the normal one.
                    SetReturnValue(retval);
                    //Notify screen to skip transition since screen is going away (for Virtual Team Events)
                    m_screen.SetSkipTransitionOff(true);
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    retval = new Career_ContractConfirmationReturn(HandlerAction.HA_BACK);
                    retval.accept = false;
                    exit = true;

                    SetReturnValue(retval);
                }

                // Even after exit is set, the loop yields one more frame before it ends.
                yield return null;
            }

            yield break;
        }
        
        protected override IEnumerator mach_transition_off()
        {
            yield return base.mach_transition_off();
        }
        
        public override Career_ContractConfirmationReturn GetExitValue()
        {
            return new Career_ContractConfirmationReturn(HandlerAction.HA_EXIT);
        }

        private IPersona get_persona_by_id(PersonaId p_id)
        {
            IPersona p = m_persona_list.GetById(p_id);

            return p;
        }

        private void create_persona_list()
        {
            List<IPersona> the_list = new List<IPersona>();

            //Add users set of personas
            foreach (IPersona p in m_team_display.members)
            {
                the_list.Add(p);
            }
            
            //Add the player for pre-existing content
            IPersona player_persona = new CustomPlayerPersona();
            // The player persona is appended after the team members, so an id lookup can resolve
            // the player's own driver as well as the team's.
            the_list.Add(player_persona);
            
            m_persona_list = new SimplePersonaList(the_list);
        }

    }//end of class
}//end of namespace
