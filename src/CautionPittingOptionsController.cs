/*
 * Drives the caution pit menu. On Start it gathers the int and float option controls into one
 * list, loads the player's current pit tasks as defaults for the float options, and selects the
 * first option. Button input moves the selection or changes the selected value. AffirmPitOptions
 * reads every control back into a PitTasks and sends it to the pit tasks provider. List positions
 * are fixed by the casts and match PittingOptionsIndex.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using NHostData;
using PhysType;
using Overlay;

//For the caution_pitting state

//Provides the logic for the PitMenu in YFC cautions, where the user is given the choice to
//set pit options for their car.
public class CautionPittingOptionsController : ACautionController {
    [Flags]
    public enum Mode {
        All = 0,
        NoCancel = 1,
        NoCancelNoAdvance = 2,
    }

    /// <summary>
    /// These values match positions in m_options. FUEL to DAMAGE must be int controls and TAPE to
    /// RR_TIRE float controls for the casts to succeed.
    /// </summary>
    public enum PittingOptionsIndex {
        FUEL = 0,
        TIRES = 1,
        DAMAGE = 2,
        TAPE = 3,
        WEDGE = 4,
        LF_TIRE = 5,
        RF_TIRE = 6,
        LR_TIRE = 7,
        RR_TIRE = 8
    }

    [SerializeField]
    private AIntPittingOptionController[] int_options;
    [SerializeField]
    private AFloatPittingOptionController[] float_options;

    // Array of pit options that the user can cycle through
    private List<IPittingOptionController> m_options = new List<IPittingOptionController>();

    private int m_current_selection;
    /// <summary>
    /// The highest index the cursor can reach. In split screen it is 2, which limits navigation to
    /// fuel, tires and damage; otherwise it is the last option.
    /// </summary>
    private int m_max_sel;
    /// <summary>
    /// Start reads pit tasks once, using whatever value this holds at that moment.
    /// </summary>
    private int m_player_idx;

    //Enable the use of the PittingOptions - called when the pitting menu is enabled
    private void enable_pitting_options_controller() {
        PitTasks pt = new PitTasks();
        // Only options 3 to 8 are given a default from the provider here; options 0 to 2 are not
        // given one by this method.
        DORNEMEXProviderManager.GetGlobal().GetPitTasksProvider().Get(out pt, m_player_idx);

        ((TapePittingOptionsController)m_options[3]).defaultValue = pt.tape;
        ((WedgePittingOptionsController)m_options[4]).defaultValue = pt.wedge;
        ((TirePressurePittingOptionsController)m_options[5]).defaultValue = pt.pressure_lf;
        ((TirePressurePittingOptionsController)m_options[6]).defaultValue = pt.pressure_rf;
        ((TirePressurePittingOptionsController)m_options[7]).defaultValue = pt.pressure_lr;
        ((TirePressurePittingOptionsController)m_options[8]).defaultValue = pt.pressure_rr;
        // Every control is reset and deselected before the first is selected, so only one shows as
        // selected.
        for (int i = 0; i < m_options.Count; ++i) {
            m_options[i].SetDefaultValue();
            m_options[i].SetDeselected();
        }

        m_current_selection = 0;
        m_options[m_current_selection].SetSelected();

        m_max_sel = OverlayHelper.IsSplitscreen() ? 2 : (m_options.Count - 1);
    }

    private void reset_pitting_options() {
        for (int i = 0; i < m_options.Count; ++i) {
            m_options[i].SetDefaultValue();
        }
    }

    private void setup_pitting_options() {
        // The list is cleared first so repeated calls don't duplicate entries. Int controls go
        // first, so int_options must hold exactly the three int options for the float indices to
        // line up.
        m_options.Clear();
        for (int i = 0; i < int_options.Length; ++i) {
            m_options.Add(int_options[i]);
        }
        for (int i = 0; i < float_options.Length; ++i) {
            m_options.Add(float_options[i]);
        }
    }

    void Start() {
        setup_pitting_options();
        // This must follow setup_pitting_options, since it indexes m_options.
        enable_pitting_options_controller();
    }

    public void SetMode(Mode m) {
        // All shows both button objects, NoCancel hides only BButton, and NoCancelNoAdvance hides
        // both.
        bool button_a_on = (m == Mode.All);
        bool button_b_on = (m != Mode.NoCancelNoAdvance);
        VSUtil.FindChildComponent<Transform>(gameObject, "BButton").gameObject.SetActive(button_a_on);
        VSUtil.FindChildComponent<Transform>(gameObject, "AButton").gameObject.SetActive(button_b_on);
    }

    public void AffirmPitOptions() {
        // The list is empty until Start builds it, so an earlier call sends nothing.
        if (m_options.Count <= 0)
            return;

        PitTasks pt = new PitTasks();

        // This is a little weird. We load the default diplayed value instead of the accumulator.
        // This way we maintain the same state in pit box that is visible on the display.
        pt.fuel = (PitFuel)(((AIntPittingOptionController)m_options[0]).GetValue() + 2);
        pt.tires = (PitTires)((AIntPittingOptionController)m_options[1]).GetValue();
        pt.damage = (PitDamage)((AIntPittingOptionController)m_options[2]).GetValue();
        
        pt.tape = ((AFloatPittingOptionController)m_options[3]).GetValue();
        pt.wedge = ((AFloatPittingOptionController)m_options[4]).GetValue();
        pt.pressure_lf = ((AFloatPittingOptionController)m_options[5]).GetValue();
        pt.pressure_rf = ((AFloatPittingOptionController)m_options[6]).GetValue();
        pt.pressure_lr = ((AFloatPittingOptionController)m_options[7]).GetValue();
        pt.pressure_rr = ((AFloatPittingOptionController)m_options[8]).GetValue();
        
        DORNEMEXProviderManager.GetGlobal().GetPitTasksProvider().Set(pt, m_player_idx);
    }

    public void ButtonPress(OverlayMessage button) {
        button = OverlayMessage.FilterForFocusPlayer(button, m_player_idx);

        switch (button.msg) {
        case Message.TertiarySelect:
            // Restores every option to its default but leaves the selection where it is.
            reset_pitting_options();
            break;

        case Message.Left:
            m_options[m_current_selection].Left();
            break;

        case Message.Right:
            m_options[m_current_selection].Right();
            break;

        case Message.Up:
        case Message.AnalogUp:
            // Up stops at the first option and Down at m_max_sel. Each move deselects the old
            // option before selecting the new one.
            if (m_current_selection > 0) {
                m_options[m_current_selection].SetDeselected();
                --m_current_selection;
                m_options[m_current_selection].SetSelected();
            }
            break;

        case Message.Down:
        case Message.AnalogDown:
            if (m_current_selection < m_max_sel) {
                m_options[m_current_selection].SetDeselected();
                ++m_current_selection;
                m_options[m_current_selection].SetSelected();
            }
            break;
        }
    }

    public void SetPlayerIndex(int player_idx) {
        m_player_idx = player_idx;
    }
}
