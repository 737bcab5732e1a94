/*
 * Runs the store screen's input loop. If the marketplace has no products when the update starts,
 * it returns HA_UNPRESENT without entering the loop. Otherwise accept opens the selected product's
 * page, up and down move the menu and then refresh the detail panel, and cancel returns HA_BACK.
 * The panel refresh goes through the screen's GetSelectedPayload request and SetStoreData action.
 */
namespace DORNEMEX.UI.Screens.Common_Store
{
    using DORNEMEX.UI.MachUI;
    using System.Collections;

    public class Common_StoreHandler : AMachScreenHandler<Common_StoreReturn>
    {
        public Common_StoreHandler() : base(typeof(Common_Store).ToString(), HandlerAction.HA_PRESENT)
        {
        }

        protected override IEnumerator mach_transition_on()
        {
            yield return base.mach_transition_on();
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;

            // The product count is checked once, before the loop starts.
            if (PlatformProxy.platformUserFeatures.GetMarketplace().GetProducts().Length <= 0)
            {
                //no store products available - leave the screen
                SetReturnValue(new Common_StoreReturn(HandlerAction.HA_UNPRESENT));
                // Both exit paths clear m_trans_off_waits_for_next_screen; accept does not leave
                // the screen.
                m_trans_off_waits_for_next_screen = false;
                should_exit = true;
            }

            while (!should_exit)
            {
                bool didYield = false;
                if (m_input_state.ACCEPT_BTN)
                {
                    // Accept keeps the screen open, and the loop resumes once the product page
                    // action finishes.
                    yield return update_yield(m_screen.DoAction("SelectStoreItem"), ref didYield);
                }
                else
                if (m_input_state.CANCEL_BTN)
                {
                    SetReturnValue(new Common_StoreReturn(HandlerAction.HA_BACK));
                    m_trans_off_waits_for_next_screen = false;
                    should_exit = true;
                }
                else
                if (m_input_state.UP)
                {
                    yield return update_yield(m_screen.DoAction("SelectUp"), ref didYield);
                    // Runs after the move has completed so the panel reads the new selection.
                    display_store_items();
                }
                else
                if (m_input_state.DOWN)
                {
                    yield return update_yield(m_screen.DoAction("SelectDown"), ref didYield);
                    display_store_items();
                }
                if (!didYield)
                    yield return null;
            }
        }

        public override Common_StoreReturn GetExitValue()
        {
            return new Common_StoreReturn(HandlerAction.HA_EXIT);
        }

        /// <summary>
        /// Copies the selected payload into SetStoreData; a blank row's -1 leaves the panel
        /// unchanged.
        /// </summary>
        private void display_store_items()
        {
            int selected_idx = m_screen.GetValue<int>("GetSelectedPayload");
            m_screen.DoImmediateAction<int>("SetStoreData", selected_idx);
        }
    }

}
