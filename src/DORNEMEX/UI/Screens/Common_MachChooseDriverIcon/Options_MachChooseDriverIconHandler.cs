/*
 * Runs the driver picker from the options menu. Here moves only preview a driver, and the game
 * state changes only on accept. Left and right step the menu, record the focused persona in
 * m_new_driver and update the profile number image. Accepting a changed driver writes the favorite
 * and slot 0 with the default appearance, then saves to the memory card. Cancel puts back the
 * starting driver's number image. Accept exits with HA_ACCEPT and cancel with HA_BACK, and this
 * handler stays out of the screen-history system.
 */
using System.Collections;

using DORNEMEX.GameState;
using DORNEMEX.UI.UIWorld;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility.MemCard;

namespace DORNEMEX.UI.Screens.Common_MachChooseDriverIcon
{
    ///<summary>
    /// This is the handler class for MACH system launch and management of the
    /// driver icon selection during the options menu.  This occurs from the
    /// main menus when the player seeks to change their 'favorite' driver.
    ///</summary>
    public class Options_MachChooseDriverIconHandler: AMachScreenHandler<Common_MachChooseDriverIconScreenReturn>
    {
        protected override bool m_uses_screen_history_system { get { return false; } }

        /// <summary>
        /// Slot 0's driver on entry. It is compared with m_new_driver to decide whether accept must
        /// write and save, and whether cancel must restore the number image.
        /// </summary>
        PersonaId m_starting_driver;
        /// <summary>
        /// The persona currently previewed; set_persona updates it on every move.
        /// </summary>
        PersonaId m_new_driver;

        #region Constructor
        public Options_MachChooseDriverIconHandler()
            : base(typeof(Common_MachChooseDriverIcon).ToString(), HandlerAction.HA_PRESENT)
        {}
        #endregion

        protected override IEnumerator mach_transition_on()
        {
            yield return base.mach_transition_on();

            UIW_UIWorld.ShowProfileDriverNumberArrow();

            m_starting_driver = GameState.GSProxy.gameState.GetSelectedDrivers()[0].base_persona_id;
            // Shows the starting driver's number image. After this m_new_driver equals the start,
            // so an immediate accept or cancel changes nothing.
            yield return set_persona(m_starting_driver);
            m_new_driver = m_starting_driver;
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;
            while (!should_exit)
            {
                if (m_input_state.ACCEPT_BTN)
                {
                    ClearInput();

                    SetReturnValue(new Common_MachChooseDriverIconScreenReturn(HandlerAction.HA_ACCEPT));

                    if (m_starting_driver != m_new_driver)
                    {
                        // user_confirms_change is always true here, so any changed driver is
                        // applied.
                        bool user_confirms_change = true;
                        if (user_confirms_change)
                        {
                            // State is written only on accept: first the favorite, then slot 0
                            // with the persona's default appearance.
                            GSProxy.playerState.SetFavoritePersonaId(m_new_driver);
                            CarAppearanceId appearance_id = CarAppearanceManager.GetDefaultCarAppearanceForPersona(m_new_driver);
                            GameState.GSProxy.gameState.GetSelectedDrivers().Set(0, m_new_driver, appearance_id);
                            // Exit is flagged before the save, and the loop ends once the save
                            // coroutine completes.
                            should_exit = true;

                            // The change in favorite driver or driver appearance needs to be saved to disk.
                            yield return MemCardSystem.Save();
                        }
                    }
                    else
                    {
                        // Driver unchanged: exit without writing anything or saving.
                        should_exit = true;
                    }
                }
                else if (m_input_state.CANCEL_BTN)
                {
                    ClearInput();

                    // Moves never changed the favorite or slot 0, so cancel only has to restore
                    // the number image.
                    SetReturnValue(new Common_MachChooseDriverIconScreenReturn(HandlerAction.HA_BACK));

                    if (m_starting_driver != m_new_driver)
                    {
                        bool user_confirms_change = true;
                        if (user_confirms_change)
                        {
                            // Puts the starting driver's number image back in place of the
                            // previewed one.
                            UIW_UIWorld.SetProfileDriverNumber(PersonaAssetWarehouse.GetCarNumberImageByPersonaId(m_starting_driver));
                            should_exit = true;
                        }
                    }
                    else
                    {
                        should_exit = true;
                    }
                }
                else if (m_input_state.LEFT)
                {
                    ClearInput();
                    yield return m_screen.DoAction("SelectLeft");
                    yield return set_persona(m_screen.GetValue<PersonaId>("GetSelectedPayload"));
                }
                else if (m_input_state.RIGHT)
                {
                    ClearInput();
                    yield return m_screen.DoAction("SelectRight");
                    yield return set_persona(m_screen.GetValue<PersonaId>("GetSelectedPayload"));
                }
                else
                {
                    yield return null;
                }
            }
        }

        protected override IEnumerator mach_transition_off()
        {
            yield return base.mach_transition_off();

            // Hides the arrow that mach_transition_on showed, after the base transition ends.
            UIW_UIWorld.HideProfileDriverNumberArrow();
        }

        public override Common_MachChooseDriverIconScreenReturn GetExitValue()
        {
            return new Common_MachChooseDriverIconScreenReturn(HandlerAction.HA_EXIT);
        }

        /// <summary>
        /// Preview only: records the persona and updates the number image. The favorite and
        /// selected drivers stay unchanged until accept.
        /// </summary>
        IEnumerator set_persona(PersonaId persona_id)
        {
            m_new_driver = persona_id;
            UIW_UIWorld.SetProfileDriverNumber(PersonaAssetWarehouse.GetCarNumberImageByPersonaId(m_new_driver));
            yield break;
        }
    }
}
