/*
 * Drives one category column of the garage setup screen: a vertical list of option controllers
 * that edit part of a garage setup record. On Start it finds the garage overlay two levels up and
 * reads the subject player's current setup. It then copies this category's fields into each
 * option's defaultValue and resets the options to those defaults. The list moves between
 * deselected, highlighted and selected states, and only while selected do button presses move a
 * cursor or change the value under it. ApplySettings writes the options' current values back into
 * the same fields, using the same index-to-field mapping as loading.
 */
using Overlay;
using UnityEngine;
using UnityEngine.UI;

public class GarageOptionListController : MonoBehaviour
{
    public static float __dont_use_this_its_just_addressing_a_compiler_bug; 
    [SerializeField]
    private GarageCategory m_category;
    [SerializeField]
    private Sprite m_header_selected;
    [SerializeField]
    private Sprite m_header_highlighted;
    [SerializeField]
    private Sprite m_header_deselected;
    [SerializeField]
    private Image m_header;
    [SerializeField]
    private GameObject m_list_highlight;
    /// <summary>
    /// Inspector-ordered options. The category's index enum gives each setup field's position in
    /// this array, so the order here must match that enum and hold at least as many entries.
    /// </summary>
    [SerializeField]
    private ListGarageOptionController[] m_list_options;
    /// <summary>
    /// Labels that only follow the list's highlighted or deselected look; cursor navigation never
    /// reaches them.
    /// </summary>
    [SerializeField]
    private GarageSectionLabel[] m_section_labels;

    /// <summary>
    /// ButtonPress acts only while this is LS_SELECTED.
    /// </summary>
    private ListState m_state;
    /// <summary>
    /// Cursor index into m_list_options, meaningful while selected; set_list_state resets it to 0
    /// on every Select.
    /// </summary>
    private int m_current_selection;
    /// <summary>
    /// Set at the end of Start, after the setup has been loaded into the options.
    /// </summary>
    private bool m_is_ready;

    private enum ListState
    {
        LS_DESELECTED,
        LS_HIGHLIGHTED,
        LS_SELECTED,
    }

    /// <summary>
    /// Chooses which index enum and which setup fields load_garage_setup and ApplySettings use for
    /// this instance.
    /// </summary>
    private enum GarageCategory
    {
        GC_SHOCKS, 
        GC_SPRINGS,
        GC_TIRES,
        GC_MISC, 
        GC_WEIGHT,
        GC_GEARS
    }

    /// <summary>
    /// Each member's ordinal is the position of its option in m_list_options for this category,
    /// e.g. RF_BUMP is 2.
    /// </summary>
    private enum ShocksOptionListIndex
    {
        LF_BUMP,
        LF_REBOUND,
        RF_BUMP,
        RF_REBOUND,
        LR_BUMP,
        LR_REBOUND,
        RR_BUMP,
        RR_REBOUND
    }

    private enum SpringsOptionListIndex
    {
        LF_SPRINGS, 
        RF_SPRINGS, 
        LR_SPRINGS, 
        RR_SPRINGS
    }

    private enum TireOptionListIndex
    {
        LF_PRESSURE,
        RF_PRESSURE,
        LR_PRESSURE,
        RR_PRESSURE
    }

    private enum MiscOptionListIndex
    {
        LF_CAMBER,
        RF_CAMBER,
        FRONT_SWAYBAR,
        REAR_SWAYBAR,
        LEFT_TRACK_BAR,
        RIGHT_TRACK_BAR,
        BRAKE_BIAS,
        GRILLE_TAPE,
        WHEEL_LOCK,
        TRIM
    }

    private enum WeightOptionListIndex
    {
        LEFT_WEIGHT,
        FRONT_WEIGHT,
        WEDGE,
        FRONT_RIDE_HEIGHT,
        REAR_RIDE_HEIGHT
    }

    private enum GearOptionListIndex
    {
        FIRST_GEAR,
        SECOND_GEAR,
        THIRD_GEAR,
        FOURTH_GEAR,
        REAR_END_RATIO
    }

    /// <summary>
    /// Defaults for this category's fields are written first, then every option is told to take its
    /// default, so each option's shown text and list index match the loaded setup. An unknown
    /// category sets no defaults but still resets every option.
    /// </summary>
    private void load_garage_setup(NHostData.GarageSetup s)
    {
        switch (m_category)
        {
            case GarageCategory.GC_GEARS:
                apply_gears_options_defaults(s);
                break;
            case GarageCategory.GC_MISC:
                apply_misc_options_defaults(s);
                break;
            case GarageCategory.GC_SHOCKS:
                apply_shocks_options_defaults(s);
                break;
            case GarageCategory.GC_SPRINGS:
                apply_springs_options_defaults(s);
                break;
            case GarageCategory.GC_TIRES:
                apply_tire_options_defaults(s);
                break;
            case GarageCategory.GC_WEIGHT:
                apply_weight_options_defaults(s);
                break;
            default:
                break;
        }

        // Every option is reset, including any whose defaultValue was not written above.
        for (int i = 0; i < m_list_options.Length; i++)
        {
            m_list_options[i].SetDefaultValue();
        }
    }

    private void apply_gears_options_defaults(NHostData.GarageSetup s)
    {
        m_list_options[(int)GearOptionListIndex.FIRST_GEAR].defaultValue = s.gearbox_0;
        m_list_options[(int)GearOptionListIndex.SECOND_GEAR].defaultValue = s.gearbox_1;
        m_list_options[(int)GearOptionListIndex.THIRD_GEAR].defaultValue = s.gearbox_2;
        m_list_options[(int)GearOptionListIndex.FOURTH_GEAR].defaultValue = s.gearbox_3;
        m_list_options[(int)GearOptionListIndex.REAR_END_RATIO].defaultValue = s.rear_end_ratio;
    }

    private void apply_misc_options_defaults(NHostData.GarageSetup s)
    {
        m_list_options[(int)MiscOptionListIndex.LF_CAMBER].defaultValue = s.wheel_lf.camber;
        m_list_options[(int)MiscOptionListIndex.RF_CAMBER].defaultValue = s.wheel_rf.camber;
        m_list_options[(int)MiscOptionListIndex.FRONT_SWAYBAR].defaultValue = s.front.swaybar;
        m_list_options[(int)MiscOptionListIndex.REAR_SWAYBAR].defaultValue = s.rear.swaybar;
        m_list_options[(int)MiscOptionListIndex.LEFT_TRACK_BAR].defaultValue = s.trackbar_l;
        m_list_options[(int)MiscOptionListIndex.RIGHT_TRACK_BAR].defaultValue = s.trackbar_r;
        m_list_options[(int)MiscOptionListIndex.BRAKE_BIAS].defaultValue = s.brake_bias;
        // The grille tape option reads the front spoiler field; apply_misc_settings writes back to
        // the same field, so the value round-trips.
        m_list_options[(int)MiscOptionListIndex.GRILLE_TAPE].defaultValue = s.front.spoiler;
        m_list_options[(int)MiscOptionListIndex.WHEEL_LOCK].defaultValue = s.wheel_lock;
        m_list_options[(int)MiscOptionListIndex.TRIM].defaultValue = s.trim;
    }

    private void apply_shocks_options_defaults(NHostData.GarageSetup s)
    {
        m_list_options[(int)ShocksOptionListIndex.LF_BUMP].defaultValue = s.wheel_lf.bump;
        m_list_options[(int)ShocksOptionListIndex.LF_REBOUND].defaultValue = s.wheel_lf.rebound;
        m_list_options[(int)ShocksOptionListIndex.RF_BUMP].defaultValue = s.wheel_rf.bump;
        m_list_options[(int)ShocksOptionListIndex.RF_REBOUND].defaultValue = s.wheel_rf.rebound;
        m_list_options[(int)ShocksOptionListIndex.LR_BUMP].defaultValue = s.wheel_lr.bump;
        m_list_options[(int)ShocksOptionListIndex.LR_REBOUND].defaultValue = s.wheel_lr.rebound;
        m_list_options[(int)ShocksOptionListIndex.RR_BUMP].defaultValue = s.wheel_rr.bump;
        m_list_options[(int)ShocksOptionListIndex.RR_REBOUND].defaultValue = s.wheel_rr.rebound;
    }

    private void apply_springs_options_defaults(NHostData.GarageSetup s)
    {
        m_list_options[(int)SpringsOptionListIndex.LF_SPRINGS].defaultValue = s.wheel_lf.spring;
        m_list_options[(int)SpringsOptionListIndex.RF_SPRINGS].defaultValue = s.wheel_rf.spring;
        m_list_options[(int)SpringsOptionListIndex.LR_SPRINGS].defaultValue = s.wheel_lr.spring;
        m_list_options[(int)SpringsOptionListIndex.RR_SPRINGS].defaultValue = s.wheel_rr.spring;
    }

    private void apply_tire_options_defaults(NHostData.GarageSetup s)
    {
        m_list_options[(int)TireOptionListIndex.LF_PRESSURE].defaultValue = s.wheel_lf.tire_pressure;
        m_list_options[(int)TireOptionListIndex.RF_PRESSURE].defaultValue = s.wheel_rf.tire_pressure;
        m_list_options[(int)TireOptionListIndex.LR_PRESSURE].defaultValue = s.wheel_lr.tire_pressure;
        m_list_options[(int)TireOptionListIndex.RR_PRESSURE].defaultValue = s.wheel_rr.tire_pressure;
    }

    private void apply_weight_options_defaults(NHostData.GarageSetup s)
    {
        m_list_options[(int)WeightOptionListIndex.LEFT_WEIGHT].defaultValue = s.left_weight;
        // The front weight option maps to nose_weight, and apply_weight_settings writes it back to
        // the same field.
        m_list_options[(int)WeightOptionListIndex.FRONT_WEIGHT].defaultValue = s.nose_weight;
        m_list_options[(int)WeightOptionListIndex.WEDGE].defaultValue = s.wedge;
        m_list_options[(int)WeightOptionListIndex.FRONT_RIDE_HEIGHT].defaultValue = s.front.height;
        m_list_options[(int)WeightOptionListIndex.REAR_RIDE_HEIGHT].defaultValue = s.rear.height;
    }

    /// <summary>
    /// Applies one visual state to the whole list. Deselected dims every option and label;
    /// highlighted and selected both highlight them. Selected also resets the cursor to the first
    /// option and marks it selected, so entering the list always starts at the top.
    /// </summary>
    private void set_list_state(ListState list_state)
    {
        m_state = list_state;

        for (int i = 0; i < m_list_options.Length; i++)
        {
            if (list_state == ListState.LS_DESELECTED)
            {
                m_list_options[i].SetDeselected();
            }
            else
            {
                m_list_options[i].SetHighlighted();
            }
        }

        for (int i = 0; i < m_section_labels.Length; i++)
        {
            if (list_state == ListState.LS_DESELECTED)
            {
                m_section_labels[i].SetDeselected();
            }
            else
            {
                m_section_labels[i].SetHighlighted();
            }
        }

        // The list frame highlight appears only in the highlighted state, not while selected.
        m_list_highlight.SetActive(list_state == ListState.LS_HIGHLIGHTED);
        if (list_state == ListState.LS_DESELECTED)
        {
            m_header.sprite = m_header_deselected;
        }
        else if (list_state == ListState.LS_HIGHLIGHTED)
        {
            m_header.sprite = m_header_highlighted;
        }
        else
        {
            m_header.sprite = m_header_selected;
            m_current_selection = 0;
            m_list_options[m_current_selection].SetSelected();
        }
    }

    /// <summary>
    /// Overwrites only the gear fields of s with the options' current values and returns it; fields
    /// of other categories are left as they came in.
    /// </summary>
    private NHostData.GarageSetup apply_gears_settings(NHostData.GarageSetup s)
    {
        s.gearbox_0 = m_list_options[(int)GearOptionListIndex.FIRST_GEAR].GetValue();
        s.gearbox_1 = m_list_options[(int)GearOptionListIndex.SECOND_GEAR].GetValue();
        s.gearbox_2 = m_list_options[(int)GearOptionListIndex.THIRD_GEAR].GetValue();
        s.gearbox_3 = m_list_options[(int)GearOptionListIndex.FOURTH_GEAR].GetValue();
        s.rear_end_ratio = m_list_options[(int)GearOptionListIndex.REAR_END_RATIO].GetValue();
        __dont_use_this_its_just_addressing_a_compiler_bug = s.rear_end_ratio;

        return s;
    }

    private NHostData.GarageSetup apply_misc_settings(NHostData.GarageSetup s)
    {
        s.wheel_lf.camber = m_list_options[(int)MiscOptionListIndex.LF_CAMBER].GetValue();
        s.wheel_rf.camber = m_list_options[(int)MiscOptionListIndex.RF_CAMBER].GetValue();
        s.front.swaybar = m_list_options[(int)MiscOptionListIndex.FRONT_SWAYBAR].GetValue();
        s.rear.swaybar = m_list_options[(int)MiscOptionListIndex.REAR_SWAYBAR].GetValue();
        s.trackbar_l = m_list_options[(int)MiscOptionListIndex.LEFT_TRACK_BAR].GetValue();
        s.trackbar_r = m_list_options[(int)MiscOptionListIndex.RIGHT_TRACK_BAR].GetValue();
        s.brake_bias = m_list_options[(int)MiscOptionListIndex.BRAKE_BIAS].GetValue();
        s.front.spoiler = m_list_options[(int)MiscOptionListIndex.GRILLE_TAPE].GetValue();
        s.wheel_lock = m_list_options[(int)MiscOptionListIndex.WHEEL_LOCK].GetValue();
        s.trim = m_list_options[(int)MiscOptionListIndex.TRIM].GetValue();

        return s;
    }

    private NHostData.GarageSetup apply_shocks_settings(NHostData.GarageSetup s)
    {
        s.wheel_lf.bump = m_list_options[(int)ShocksOptionListIndex.LF_BUMP].GetValue();
        s.wheel_lf.rebound = m_list_options[(int)ShocksOptionListIndex.LF_REBOUND].GetValue();
        s.wheel_rf.bump = m_list_options[(int)ShocksOptionListIndex.RF_BUMP].GetValue();
        s.wheel_rf.rebound = m_list_options[(int)ShocksOptionListIndex.RF_REBOUND].GetValue();
        s.wheel_lr.bump = m_list_options[(int)ShocksOptionListIndex.LR_BUMP].GetValue();
        s.wheel_lr.rebound = m_list_options[(int)ShocksOptionListIndex.LR_REBOUND].GetValue();
        s.wheel_rr.bump = m_list_options[(int)ShocksOptionListIndex.RR_BUMP].GetValue();
        s.wheel_rr.rebound = m_list_options[(int)ShocksOptionListIndex.RR_REBOUND].GetValue();

        return s;
    }

    private NHostData.GarageSetup apply_springs_settings(NHostData.GarageSetup s)
    {
        s.wheel_lf.spring = m_list_options[(int)SpringsOptionListIndex.LF_SPRINGS].GetValue();
        s.wheel_rf.spring = m_list_options[(int)SpringsOptionListIndex.RF_SPRINGS].GetValue();
        s.wheel_lr.spring = m_list_options[(int)SpringsOptionListIndex.LR_SPRINGS].GetValue();
        s.wheel_rr.spring = m_list_options[(int)SpringsOptionListIndex.RR_SPRINGS].GetValue();

        return s;
    }

    private NHostData.GarageSetup apply_tires_settings(NHostData.GarageSetup s)
    {
        s.wheel_lf.tire_pressure = m_list_options[(int)TireOptionListIndex.LF_PRESSURE].GetValue();
        s.wheel_rf.tire_pressure = m_list_options[(int)TireOptionListIndex.RF_PRESSURE].GetValue();
        s.wheel_lr.tire_pressure = m_list_options[(int)TireOptionListIndex.LR_PRESSURE].GetValue();
        s.wheel_rr.tire_pressure = m_list_options[(int)TireOptionListIndex.RR_PRESSURE].GetValue();

        return s;
    }

    private NHostData.GarageSetup apply_weight_settings(NHostData.GarageSetup s)
    {
        s.left_weight = m_list_options[(int)WeightOptionListIndex.LEFT_WEIGHT].GetValue();
        s.nose_weight = m_list_options[(int)WeightOptionListIndex.FRONT_WEIGHT].GetValue();
        s.wedge = m_list_options[(int)WeightOptionListIndex.WEDGE].GetValue();
        s.front.height = m_list_options[(int)WeightOptionListIndex.FRONT_RIDE_HEIGHT].GetValue();
        s.rear.height = m_list_options[(int)WeightOptionListIndex.REAR_RIDE_HEIGHT].GetValue();

        return s;
    }


    /// <summary>
    /// Public wrappers that move the list into one of its three states through set_list_state.
    /// </summary>
    public void Deselect()
    {
        set_list_state(ListState.LS_DESELECTED);
    }

    public void Highlight()
    {
        set_list_state(ListState.LS_HIGHLIGHTED);
    }

    public void Select()
    {
        set_list_state(ListState.LS_SELECTED);
    }

    public void LoadGarageSetup(NHostData.GarageSetup s)
    {
        load_garage_setup(s);
    }

    /// <summary>
    /// False until Start has loaded the setup into the options.
    /// </summary>
    public bool IsReady()
    {
        return m_is_ready;
    }

    /// <summary>
    /// Dispatches on the category so this controller writes only its own fields. All other fields
    /// pass through unchanged, and an unknown category returns s as given.
    /// </summary>
    public NHostData.GarageSetup ApplySettings(NHostData.GarageSetup s)
    {
        switch (m_category)
        {
            case GarageCategory.GC_GEARS:
                s = apply_gears_settings(s);
                break;
            case GarageCategory.GC_MISC:
                s = apply_misc_settings(s);
                break;
            case GarageCategory.GC_SHOCKS:
                s = apply_shocks_settings(s);
                break;
            case GarageCategory.GC_SPRINGS:
                s = apply_springs_settings(s);
                break;
            case GarageCategory.GC_TIRES:
                s = apply_tires_settings(s);
                break;
            case GarageCategory.GC_WEIGHT:
                s = apply_weight_settings(s);
                break;
            default:
                break;
        }

        return s;
    }

    /// <summary>
    /// Ignored unless the list is selected. Left and right change the value of the option under the
    /// cursor. Up and down move the cursor, putting the option left behind back to highlighted and
    /// selecting the new one, and bonk at either end.
    /// </summary>
    public void ButtonPress(OverlayMessage button)
    {
        if (m_state == ListState.LS_SELECTED)
        {
            switch (button.msg)
            {                
                case Message.Left:
                case Message.AnalogLeft:
                    m_list_options[m_current_selection].Left();
                    break;
                case Message.Right:
                case Message.AnalogRight:
                    m_list_options[m_current_selection].Right();
                    break;
                case Message.Up:
                case Message.AnalogUp:
                    // Index 0 is the top of the list, so Up there only plays the bonk sound.
                    if(m_current_selection > 0)
                    {
                        OverlayHelper.PlaySound(UISound.Select);
                        m_list_options[m_current_selection].SetHighlighted();
                        m_current_selection--;
                        m_list_options[m_current_selection].SetSelected();
                    }
                    else
                    {
                        // bonk
                        OverlayHelper.PlaySound(UISound.Bonk);
                    }
                    break;
                case Message.Down:
                case Message.AnalogDown:
                    // With 5 gear options the last index is 4, so Down at index 4 bonks and the
                    // cursor stays put.
                    if(m_current_selection < m_list_options.Length - 1)
                    {
                        OverlayHelper.PlaySound(UISound.Select);
                        m_list_options[m_current_selection].SetHighlighted();
                        m_current_selection++;
                        m_list_options[m_current_selection].SetSelected();
                    } else
                    {
                        // bonk
                        OverlayHelper.PlaySound(UISound.Bonk);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Needs the garage overlay component on the grandparent transform. The subject player's
    /// current setup from the global garage setup manager supplies the starting values.
    /// </summary>
    private void Start()
    {
        VSGarage overlay = transform.parent.parent.GetComponent<VSGarage>();
        int subject_player = overlay.GetSubjectPlayer();
        GarageSetupManager gsm = DORNEMEXProviderManager.GetGlobal().GetGarageSetupManager();
        NHostData.GarageSetup setup = gsm.GetCurrentSetupInfo(subject_player).setup;
        LoadGarageSetup(setup);

        m_current_selection = 0;

        // The shocks list starts highlighted and every other category starts deselected.
        if (m_category == GarageCategory.GC_SHOCKS)
        {           
            set_list_state(ListState.LS_HIGHLIGHTED);
        }
        else {            
            set_list_state(ListState.LS_DESELECTED);
        }
        // m_is_ready is already true when MaybeCacheSavedSetup runs, so IsReady reports this list
        // as loaded by then.
        m_is_ready = true;
        overlay.MaybeCacheSavedSetup();
    }
}
