/*
 * Runs the driver picker during the intro. It brings on the profile bar and its driver-number
 * group, tells the screen to hide its cancel prompt, and applies slot 0's current driver at once.
 * Each left or right move steps the menu and then writes the focused persona straight into the
 * favorite and into selected-driver slot 0, so there is nothing to undo. Only accept ends the
 * loop, with HA_ACCEPT; cancel is never checked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DORNEMEX.GameState;
using DORNEMEX.UI.MachUI;
using DORNEMEX.UI.UIWorld;
using DORNEMEX.Utility.MemCard;

namespace DORNEMEX.UI.Screens.Common_MachChooseDriverIcon
{
    ///<summary>
    /// This is the handler class for MACH system launch and management of the
    /// initial driver icon selection.  This occurs from intro && the main.
    ///</summary>
    public class Intro_MachChooseDriverIconHandler
    : AMachScreenHandler<Common_MachChooseDriverIconScreenReturn>
    {
        #region constructor
        public Intro_MachChooseDriverIconHandler()
            : base(typeof(Common_MachChooseDriverIcon).ToString(), HandlerAction.HA_PRESENT)
        {}
        #endregion

        protected override IEnumerator mach_transition_on()
        {
            UIW_UIWorld.HideProfileSpeedPointsGroup();

            yield return UIW_UIWorld.AnimateOnAndWaitForProfileBar();

            // Hides the cancel prompt, because only accept leaves this loop.
            yield return m_screen.DoAction("SetIntroDisplay", true);

            UIW_UIWorld.ShowProfileDriverNumberArrow();

            UIW_UIWorld.FadeInProfileDriverNumberGroup();

            yield return base.mach_transition_on();

            // Re-applies slot 0's driver so the profile number and car appearance match the game
            // state from the first frame.
            yield return set_persona(GSProxy.gameState.GetSelectedDrivers()[0].base_persona_id);
        }

        protected override IEnumerator mach_update()
        {
            bool should_exit = false;
            while (!should_exit)
            {
                if (m_input_state.ACCEPT_BTN)
                {
                    // Clears the input before acting, so one press is handled only once.
                    ClearInput();

                    UIW_UIWorld.HideProfileDriverNumberArrow();
                    SetReturnValue(new Common_MachChooseDriverIconScreenReturn(HandlerAction.HA_ACCEPT));
                    should_exit = true;
                }
                else if (m_input_state.LEFT)
                {
                    ClearInput();
                    yield return m_screen.DoAction("SelectLeft");
                    // The focused payload is read only after the move has finished.
                    yield return set_persona( m_screen.GetValue<PersonaId>("GetSelectedPayload"));
                }
                else if (m_input_state.RIGHT)
                {
                    ClearInput();
                    yield return m_screen.DoAction("SelectRight");
                    yield return set_persona( m_screen.GetValue<PersonaId>("GetSelectedPayload"));
                }
                else
                {
                    // Waits a frame only when nothing was pressed. A handled press goes straight
                    // back to the loop check.
                    yield return null;
                }
            }
        }

        public override Common_MachChooseDriverIconScreenReturn GetExitValue()
        {
            return new Common_MachChooseDriverIconScreenReturn(HandlerAction.HA_EXIT);
        }

        /// <summary>
        /// Applies a persona at once: stores it as the favorite, refreshes the profile number, and
        /// sets slot 0 to it with that persona's default car appearance. The favorite is stored
        /// first, so the image lookup by favorite sees the new driver.
        /// </summary>
        IEnumerator set_persona(PersonaId persona_id)
        {
            GSProxy.playerState.SetFavoritePersonaId(persona_id);
            UIW_UIWorld.SetProfileDriverNumber(PersonaAssetWarehouse.GetFavoritePersonaCarNumberImage());

            CarAppearanceId appearance_id = CarAppearanceManager.GetDefaultCarAppearanceForPersona(persona_id);
            GameState.GSProxy.gameState.GetSelectedDrivers().Set(0, persona_id, appearance_id);
            yield break;
        }
    }
}
