/*
 * Turns five warning boxes on or off each frame from the component status the physics library
 * reports for one viewport's focus car. Each show_ method compares one reading with its serialized
 * threshold: engine, wheel and aero damage and oil temperature light a box at or above the
 * threshold, while fuel lights it when estimated laps fall to or below it. OnEnable hides all five
 * boxes so none shows before the first Update.
 */
using DORNEMEX;
using UnityEngine;

/// Component which deals with the damage received by each of various parts on
/// a racer's car.
public class VSDamageIndicators : MonoBehaviour, IVisualRequiringViewport
{
    // Damage indicators
    private GameObject m_engine_dmg_indicator;
    private GameObject m_oil_temp_indicator;
    private GameObject m_wheel_dmg_indicator;
    private GameObject m_fuel_low_indicator;
    private GameObject m_aero_dmg_indicator;

    /// <summary>
    /// Every threshold comparison is inclusive, so a reading equal to the threshold lights its box.
    /// </summary>
    [SerializeField]
    private float m_engine_dmg_threshold;
    [SerializeField]
    private float m_water_temp_threshold;
    [SerializeField]
    private float m_wheel_dmg_threshold;
    [SerializeField]
    private float m_fuel_low_threshold;
    [SerializeField]
    private float m_aero_dmg_threshold;

    private int m_viewport_idx;
    void IVisualRequiringViewport.SetViewportIndex( int viewport_idx ) { m_viewport_idx = viewport_idx; }

    void Awake()
    {
        // Each box is found by child name; the oil temperature field is bound to the object named
        // WaterTempBox.
        m_engine_dmg_indicator = VSUtil.FindChildComponent<Transform>(this.gameObject, "EngineDmgBox").gameObject;
        m_oil_temp_indicator = VSUtil.FindChildComponent<Transform>(this.gameObject, "WaterTempBox").gameObject;
        m_wheel_dmg_indicator = VSUtil.FindChildComponent<Transform>(this.gameObject, "TireDmgBox").gameObject;
        m_fuel_low_indicator = VSUtil.FindChildComponent<Transform>(this.gameObject, "LowGasBox").gameObject;
        m_aero_dmg_indicator = VSUtil.FindChildComponent<Transform>(this.gameObject, "AeroDmgBox").gameObject;
    }

    /// <summary>
    /// The status is passed by ref, so the struct is not copied for each of the five checks.
    /// </summary>
    private bool show_engine_damage_indicator( ref PhysType.LCarComponentStatus cs )
    {
        return cs.damage_amount[(int)LCarDamageType.LM_CDMGTYPE_ENGINE] >= m_engine_dmg_threshold;
    }

    /// <summary>
    /// The oil temperature reading is compared with the serialized water temperature threshold.
    /// </summary>
    private bool show_oil_temp_indicator( ref PhysType.LCarComponentStatus cs )
    {
        return cs.oil_temp >= m_water_temp_threshold;
    }

    /// <summary>
    /// Any one of the four wheels at or over the threshold lights the single tire box.
    /// </summary>
    private bool show_wheel_damage_indicator( ref PhysType.LCarComponentStatus cs )
    {
        return cs.damage_amount[(int)LCarDamageType.LM_CDMGTYPE_WHEEL_FL] >= m_wheel_dmg_threshold ||
               cs.damage_amount[(int)LCarDamageType.LM_CDMGTYPE_WHEEL_FR] >= m_wheel_dmg_threshold ||
               cs.damage_amount[(int)LCarDamageType.LM_CDMGTYPE_WHEEL_RL] >= m_wheel_dmg_threshold ||
               cs.damage_amount[(int)LCarDamageType.LM_CDMGTYPE_WHEEL_RR] >= m_wheel_dmg_threshold;
    }

    /// <summary>
    /// Lower is worse here: 1.5 estimated laps against a threshold of 2 lights the box, while 2.5
    /// does not.
    /// </summary>
    private bool show_fuel_low_indicator( ref PhysType.LCarComponentStatus cs )
    {
        return cs.est_fuel_laps <= m_fuel_low_threshold;
    }

    private bool show_aero_damage_indicator( ref PhysType.LCarComponentStatus cs )
    {
        // Any of the four aero corners at or over the threshold lights the box.
        return cs.damage_amount[(int)LCarDamageType.LM_CDMGTYPE_AERO_FL] >= m_aero_dmg_threshold ||
               cs.damage_amount[(int)LCarDamageType.LM_CDMGTYPE_AERO_FR] >= m_aero_dmg_threshold ||
               cs.damage_amount[(int)LCarDamageType.LM_CDMGTYPE_AERO_BL] >= m_aero_dmg_threshold ||
               cs.damage_amount[(int)LCarDamageType.LM_CDMGTYPE_AERO_BR] >= m_aero_dmg_threshold;
    }

    void OnEnable()
    {
        m_engine_dmg_indicator.SetActive( false );
        m_oil_temp_indicator.SetActive( false );
        m_wheel_dmg_indicator.SetActive( false );
        m_fuel_low_indicator.SetActive( false );
        m_aero_dmg_indicator.SetActive( false );
    }

    void Update()
    {
        PhysType.LCarComponentStatus cs;
        // The status is fetched once per frame and shared by all five checks; the focus car is
        // looked up by this component's viewport index.
        PhysDLL.LMPhysicsGetCarComponentStatus( out cs, DORNEMEXGameMaster.GetGlobal().GetFocusCar( m_viewport_idx ) );

        m_engine_dmg_indicator.SetActive( show_engine_damage_indicator( ref cs ) );
        m_oil_temp_indicator.SetActive( show_oil_temp_indicator( ref cs ) );
        m_wheel_dmg_indicator.SetActive( show_wheel_damage_indicator( ref cs ) );
        m_fuel_low_indicator.SetActive( show_fuel_low_indicator( ref cs ) );
        m_aero_dmg_indicator.SetActive( show_aero_damage_indicator( ref cs ) );
    }
}
