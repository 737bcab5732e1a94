/*
 * Garage setup editor for one player. Option list controllers sit in two rows: directional input
 * moves a highlight between them, and PrimarySelect hands all input to the highlighted list until
 * Cancel. On enable, the player's current setup from the GarageSetupManager is loaded into every
 * list, and the combined result is cached as the saved baseline. IsDirty compares what the lists
 * would now produce against that baseline, and SaveGarageSetup writes the lists' values to the
 * manager and makes them the new baseline. Physics gets a setup only through
 * ApplyGarageSetupToPhysics or a clean Cancel, and it always takes the manager's stored setup, not
 * the lists' unsaved values.
 */
using UnityEngine;
using Overlay;
using DORNEMEX;

public class VSGarage : MonoBehaviour
{

	[SerializeField] private GarageOptionListController[] m_first_row_option_lists;
	[SerializeField] private GarageOptionListController[] m_second_row_option_lists;
    /// <summary>
    /// Points at one of the two serialized row arrays; m_selected_list indexes into it, so the two
    /// are always changed together.
    /// </summary>
    private GarageOptionListController[] m_current_option_lists;
    private int m_selected_list;
    private bool m_is_first_row = true;
    /// <summary>
    /// True while the highlighted list owns input; PrimarySelect sets it and Cancel clears it in
    /// ButtonPress.
    /// </summary>
    private bool m_is_selected;

    /// <summary>
    /// Set by TertiarySelect so the next OnEnable keeps the current highlight and list values
    /// instead of reloading from the manager; that OnEnable clears it again.
    /// </summary>
    private bool m_should_skip_setup_load;
    /// <summary>
    /// Baseline for is_dirty, refreshed on enable, by MaybeCacheSavedSetup and on save.
    /// </summary>
    private NHostData.GarageSetup m_saved_setup;

    private int m_player_idx;

    private void left()
    {
        int old_select = m_selected_list;
        // Clamped at the first list; at the edge the index doesn't change, so only the Bonk sound
        // plays.
        m_selected_list = DORNEMEXMath.iMax(m_selected_list - 1, 0);

        if (old_select != m_selected_list)
        {
            OverlayHelper.PlaySound(UISound.Select);
            select_new_list(old_select);
        }
        else
        {
            OverlayHelper.PlaySound(UISound.Bonk);
        }
    }

    private void right()
	{
        int old_select = m_selected_list;
        // Clamped at the last list of the current row, e.g. index 3 in a row of 4 stays at 3.
        m_selected_list = DORNEMEXMath.iMin(m_selected_list + 1, m_current_option_lists.Length - 1);

        if (old_select != m_selected_list)
        {
            OverlayHelper.PlaySound(UISound.Select);
            select_new_list(old_select);
        }
        else
        {
            OverlayHelper.PlaySound(UISound.Bonk);
        }
    }

    private void up()
    {
        if (!m_is_first_row)
        {
            OverlayHelper.PlaySound(UISound.Select);
            m_current_option_lists[m_selected_list].Deselect();
            m_current_option_lists = m_first_row_option_lists;
            // Row mapping going up: the first list of the second row goes to the first list of the
            // first row, and any other goes to the last list of the first row.
            m_selected_list = (m_selected_list == 0) ? 0 : m_first_row_option_lists.Length - 1;
            m_current_option_lists[m_selected_list].Highlight();
            m_is_first_row = true;
        }
        else
        {
            OverlayHelper.PlaySound(UISound.Bonk);
        }
    }

    private void down()
    {
        if (m_is_first_row)
        {
            OverlayHelper.PlaySound(UISound.Select);
            m_current_option_lists[m_selected_list].Deselect();
            m_current_option_lists = m_second_row_option_lists;
            // Row mapping going down: lists 0 and 1 of the first row go to the first list of the
            // second row, and any later one goes to the last, e.g. index 3 lands on the second
            // row's last entry.
            m_selected_list = (m_selected_list < 2) ? 0 : m_second_row_option_lists.Length - 1;
            m_current_option_lists[m_selected_list].Highlight();
            m_is_first_row = false;
        }
        else
        {
            OverlayHelper.PlaySound(UISound.Bonk);
        }
    }

    private void select_new_list(int prev_list_idx)
    {
        m_current_option_lists[prev_list_idx].Deselect();
        m_current_option_lists[m_selected_list].Highlight();
    }

    private void save_garage_setup()
    {
        GarageSetupManager garage_setup_manager = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();
        // Starting from the stored setup means fields that no list sets keep their stored values.
        NHostData.GarageSetup setup = garage_setup_manager.GetCurrentSetupInfo(m_player_idx).setup;

        setup = get_setup(setup);

        garage_setup_manager.SetCurrentSetup(m_player_idx, setup);
        // The saved setup becomes the baseline, so is_dirty reports false right after saving.
        m_saved_setup = setup;

    }

    /// <summary>
    /// Folds the setup through every list's ApplySettings, first row then second, each call taking
    /// the previous result; if two lists write the same field, the later one wins.
    /// </summary>
    private NHostData.GarageSetup get_setup(NHostData.GarageSetup s)
    {
        for (int i = 0; i < m_first_row_option_lists.Length; i++)
        {
            s = m_first_row_option_lists[i].ApplySettings(s);
        }

        for (int i = 0; i < m_second_row_option_lists.Length; i++)
        {
            s = m_second_row_option_lists[i].ApplySettings(s);
        }

        return s;
    }

    private void apply_garage_setup_to_physics()
    {
        CarDataProvider car_data_provider = CarDataProvider.GetGlobal();
        NHostData.GarageSetup setup = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager().GetCurrentSetupInfo(m_player_idx).setup;
        car_data_provider.SetPlayerSetup(m_player_idx, setup);
    }

    private void load_default_garage_setup()
    {
        GarageSetupManager garage_setup_manager = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();
        // Defaults go into the lists only; the manager keeps its current setup until
        // SaveGarageSetup, so is_dirty turns true wherever the defaults differ from the baseline.
        NHostData.GarageSetup setup = garage_setup_manager.GetDefaultGarageSetup();
        load_setup(setup);
    }

    /// <summary>
    /// Every list in both rows must report ready; an empty row counts as ready.
    /// </summary>
    private bool are_lists_ready()
    {
        for (int i = 0; i < m_first_row_option_lists.Length; i++)
        {
            if (!m_first_row_option_lists[i].IsReady())
            {
                return false;
            }
        }

        for (int i = 0; i < m_second_row_option_lists.Length; i++)
        {
            if (!m_second_row_option_lists[i].IsReady())
            {
                return false;
            }
        }

        return true;
    }

    private void load_setup(NHostData.GarageSetup s)
    {
        // Does nothing while any list is not ready, so an early OnEnable can leave the lists
        // unloaded.
        if (are_lists_ready())
        {
            for (int i = 0; i < m_first_row_option_lists.Length; i++)
            {
                m_first_row_option_lists[i].LoadGarageSetup(s);
            }

            for (int i = 0; i < m_second_row_option_lists.Length; i++)
            {
                m_second_row_option_lists[i].LoadGarageSetup(s);
            }
        }
    }

    private bool is_dirty()
    {
        // Rebuilding from the saved setup gives what the lists hold now, with untouched fields
        // equal to the baseline by construction.
        NHostData.GarageSetup actual = get_setup(m_saved_setup);

        // Mathf.Approximately is used field by field so float rounding in the lists isn't seen as
        // a change; any single differing field makes the setup dirty.
        return
            !Mathf.Approximately(m_saved_setup.brake_bias, actual.brake_bias) ||
            !Mathf.Approximately(m_saved_setup.front.height, actual.front.height) ||
            !Mathf.Approximately(m_saved_setup.front.spoiler, actual.front.spoiler) ||
            !Mathf.Approximately(m_saved_setup.front.swaybar, actual.front.swaybar) ||
            !Mathf.Approximately(m_saved_setup.front.toe, actual.front.toe) ||
            !Mathf.Approximately(m_saved_setup.fuel_level, actual.fuel_level) ||
            !Mathf.Approximately(m_saved_setup.gearbox_0, actual.gearbox_0) ||
            !Mathf.Approximately(m_saved_setup.gearbox_1, actual.gearbox_1) ||
            !Mathf.Approximately(m_saved_setup.gearbox_2, actual.gearbox_2) ||
            !Mathf.Approximately(m_saved_setup.gearbox_3, actual.gearbox_3) ||
            !Mathf.Approximately(m_saved_setup.gearbox_4, actual.gearbox_4) ||
            !Mathf.Approximately(m_saved_setup.gearbox_5, actual.gearbox_5) ||
            !Mathf.Approximately(m_saved_setup.gearbox_6, actual.gearbox_6) ||
            !Mathf.Approximately(m_saved_setup.left_weight, actual.left_weight) ||
            !Mathf.Approximately(m_saved_setup.nose_weight, actual.nose_weight) ||
            !Mathf.Approximately(m_saved_setup.qualify_time, actual.qualify_time) ||
            !Mathf.Approximately(m_saved_setup.rear.height, actual.rear.height) ||
            !Mathf.Approximately(m_saved_setup.rear.spoiler, actual.rear.spoiler) ||
            !Mathf.Approximately(m_saved_setup.rear.swaybar, actual.rear.swaybar) ||
            !Mathf.Approximately(m_saved_setup.rear.toe, actual.rear.toe) ||
            !Mathf.Approximately(m_saved_setup.rear_end_ratio, actual.rear_end_ratio) ||
            !Mathf.Approximately(m_saved_setup.reserved0, actual.reserved0) ||
            !Mathf.Approximately(m_saved_setup.reserved1, actual.reserved1) ||
            !Mathf.Approximately(m_saved_setup.tilt, actual.tilt) ||
            !Mathf.Approximately(m_saved_setup.trackbar_l, actual.trackbar_l) ||
            !Mathf.Approximately(m_saved_setup.trackbar_r, actual.trackbar_r) ||
            !Mathf.Approximately(m_saved_setup.trim, actual.trim) ||
            !Mathf.Approximately(m_saved_setup.wedge, actual.wedge) ||
            !Mathf.Approximately( m_saved_setup.wheel_lf.bump, actual.wheel_lf.bump) ||
            !Mathf.Approximately(m_saved_setup.wheel_lf.camber, actual.wheel_lf.camber) ||
            !Mathf.Approximately(m_saved_setup.wheel_lf.rebound, actual.wheel_lf.rebound) ||
            !Mathf.Approximately(m_saved_setup.wheel_lf.spring, actual.wheel_lf.spring) ||
            !Mathf.Approximately(m_saved_setup.wheel_lf.tire_pressure, actual.wheel_lf.tire_pressure) ||
            !Mathf.Approximately(m_saved_setup.wheel_lock, actual.wheel_lock) ||
            !Mathf.Approximately(m_saved_setup.wheel_lr.bump, actual.wheel_lr.bump) ||
            !Mathf.Approximately(m_saved_setup.wheel_lr.camber, actual.wheel_lr.camber) ||
            !Mathf.Approximately(m_saved_setup.wheel_lr.rebound, actual.wheel_lr.rebound) ||
            !Mathf.Approximately(m_saved_setup.wheel_lr.spring, actual.wheel_lr.spring) ||
            !Mathf.Approximately(m_saved_setup.wheel_lr.tire_pressure, actual.wheel_lr.tire_pressure) ||
            !Mathf.Approximately(m_saved_setup.wheel_rf.bump, actual.wheel_rf.bump) ||
            !Mathf.Approximately(m_saved_setup.wheel_rf.camber, actual.wheel_rf.camber) ||
            !Mathf.Approximately(m_saved_setup.wheel_rf.rebound, actual.wheel_rf.rebound) ||
            !Mathf.Approximately(m_saved_setup.wheel_rf.spring, actual.wheel_rf.spring) ||
            !Mathf.Approximately(m_saved_setup.wheel_rf.tire_pressure, actual.wheel_rf.tire_pressure) ||
            !Mathf.Approximately(m_saved_setup.wheel_rr.bump, actual.wheel_rr.bump) ||
            !Mathf.Approximately(m_saved_setup.wheel_rr.camber, actual.wheel_rr.camber) ||
            !Mathf.Approximately(m_saved_setup.wheel_rr.rebound, actual.wheel_rr.rebound) ||
            !Mathf.Approximately(m_saved_setup.wheel_rr.spring, actual.wheel_rr.spring) ||
            !Mathf.Approximately(m_saved_setup.wheel_rr.tire_pressure, actual.wheel_rr.tire_pressure);
    }

    void Awake()
    {
        // Starts on the first row; OnEnable resets this again unless the skip flag is set.
        m_current_option_lists = m_first_row_option_lists;
    }

    void OnEnable()
    {
        // The normal path resets navigation to the first list of the first row and reloads the
        // lists from the manager.
        if (!m_should_skip_setup_load)
        {
            m_selected_list = 0;
            m_is_first_row = true;
            m_current_option_lists = m_first_row_option_lists;
            m_current_option_lists[m_selected_list].Highlight();

            GarageSetupManager garage_setup_manager = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();
            NHostData.GarageSetup setup = garage_setup_manager.GetCurrentSetupInfo(m_player_idx).setup;
            load_setup(setup);

            // The baseline is cached only when the lists are ready; otherwise a caller can retry
            // through MaybeCacheSavedSetup.
            if (are_lists_ready())
            {
                m_saved_setup = get_setup(setup);
            }
        }
        else
        {
            // One-shot: only the enable right after TertiarySelect is skipped.
            m_should_skip_setup_load = false;
        }
    }

    public void MaybeCacheSavedSetup()
    {
        if (are_lists_ready())
        {
            GarageSetupManager garage_setup_manager = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();
            NHostData.GarageSetup setup = garage_setup_manager.GetCurrentSetupInfo(m_player_idx).setup;
            m_saved_setup = get_setup(setup);
        }
    }

    public bool IsDirty()
    {
        return is_dirty();
    }

    public void SaveGarageSetup()
    {
        save_garage_setup();
    }

    public void ApplyGarageSetupToPhysics()
    {
        apply_garage_setup_to_physics();
    }

    public void SetSubjectPlayer(int player_idx)
    {
        m_player_idx = player_idx;
    }

    public int GetSubjectPlayer()
    {
        return m_player_idx;
    }

    public void ButtonPress(OverlayMessage button)
    {
        if (m_is_selected)
        {
            // Cancel is forwarded to the list first, then the list returns to a plain highlight.
            m_current_option_lists[m_selected_list].ButtonPress(button);

            if (button.msg == Message.Cancel)
            {
                m_is_selected = false;
                m_current_option_lists[m_selected_list].Highlight();
            }
        }
        else
        {
            switch (button.msg)
            {
                case Message.Left:
                case Message.AnalogLeft:
                    left();
                    break;
                case Message.Right:
                case Message.AnalogRight:
                    right();
                    break;
                case Message.Up:
                case Message.AnalogUp:
                    up();
                    break;
                case Message.Down:
                case Message.AnalogDown:
                    down();
                    break;
                case Message.PrimarySelect:
                    m_is_selected = true;
                    m_current_option_lists[m_selected_list].Select();
                    break;
                case Message.SecondarySelect:
                    load_default_garage_setup();
                    OverlayHelper.PlaySound(UISound.AltAction);
                    break;
                case Message.TertiarySelect:
                    // Nothing else happens here; the flag only affects the next OnEnable.
                    m_should_skip_setup_load = true;
                    break;
                case Message.Cancel:
                    m_current_option_lists[m_selected_list].Deselect();

                    // The manager's stored setup reaches physics only when the lists hold no
                    // unsaved edits.
                    if (!is_dirty())
                    {
                        apply_garage_setup_to_physics();
                    }
                    break;
            } //switch
        } //if else


    }
}
