/*
 * Shows fuel, temperature and a rotating damage readout, plus a colored damage map, for the focus
 * car of the viewport this panel was assigned. Awake caches the text rows and damage images, and
 * OnEnable restarts the 3-second damage rotation timer. Each Update reads the car's component
 * status once and passes it to the text, color and critical-animation helpers.
 */
using UnityEngine;
using UnityEngine.UI;

using Overlay;
public class VSCarStatusPanel : MonoBehaviour, IVisualRequiringViewport
{
	private	class	Row
	{
		public	Text		val;
		public	Text		label;
	}

	/// <summary>
	/// Values index m_row, so each RowID reads from the Label and Value children numbered one
	/// higher; for example, Damage uses Label2 and Value2.
	/// </summary>
	enum	RowID
	{
		EstimatedFuel,
		Damage,
		WaterTemp,
	}
	/// <summary>
	/// Max is the number of damage kinds shown, and First is where the rotation wraps back to.
	/// </summary>
	enum	Damage
	{
		Radiator,
		Engine,
		Aero,
		Max,

		First = Radiator,
	}

	private	Row[]                   m_row;
    private damage_display          m_damage_display;
	/// <summary>
	/// Starts at Radiator, the default value, and is not reset on enable.
	/// </summary>
	private Damage					m_dmg_state;
	private float					m_dmg_time_remain;

	[SerializeField] 	Color		m_damage_none;
	[SerializeField] 	Color		m_damage_light;
	[SerializeField] 	Color		m_damage_medium;
	[SerializeField] 	Color		m_damage_heavy;

	[SerializeField] 	float		m_light_damage_threshold;
	[SerializeField] 	float		m_medium_damage_threshold;
	[SerializeField] 	float		m_heavy_damage_threshold;
	[SerializeField] 	float		m_critical_damage_threshold;

    /// <summary>
    /// Defaults to viewport 0 and is set through SetViewportIndex when the splitscreen cloner marks
    /// a cloned hierarchy.
    /// </summary>
    int     m_viewport_idx = 0;

    void IVisualRequiringViewport.SetViewportIndex(int viewport_idx)
    {
        m_viewport_idx = viewport_idx;
    }

	/// <summary>
	/// Advances to the next kind and wraps around: Aero is 2, and 2 + 1 reaches Max, so Radiator
	/// follows.
	/// </summary>
	private static Damage	next_damage_state(Damage d)
	{
		int		i = (int)d + 1;

		if (i >= (int)Damage.Max)
		{
			return Damage.First;
		}
		return (Damage)i;
	}
	private static string	get_damage_label(Damage d)
	{
		switch (d)
		{
		case	Damage.Radiator:
			return "Radiator:";
		case	Damage.Engine:
			return "Engine:";
		case	Damage.Aero:
			return "Aero:";
		}
		return string.Empty;
	}
	/// <summary>
	/// Damage is taken as a fraction and truncated, so 0.456 becomes "45" and 0.999 becomes "99".
	/// </summary>
	private static string	format_pct_damage(float f)
	{
		return string.Format("{0}", (int)(f * 100));
	}
	/// <summary>
	/// Mean of the four wheel damage amounts; for example, 0.2, 0.4, 0 and 0.2 give 0.2.
	/// </summary>
	private static float	get_wheel_damage(ref PhysType.LCarComponentStatus cs)
	{
		float	ret = cs.damage_amount[(int)PhysType.ComponentType.T_tbwheelLF] + 
					  cs.damage_amount[(int)PhysType.ComponentType.T_tbwheelRF] + 
					  cs.damage_amount[(int)PhysType.ComponentType.T_tbwheelLR] + 
					  cs.damage_amount[(int)PhysType.ComponentType.T_tbwheelRR];

		return ret / 4;
	}
	/// <summary>
	/// Mean of the top, rear, left and right aero amounts, which is the value shown for the Aero
	/// kind.
	/// </summary>
	private static float	get_aero_damage(ref PhysType.LCarComponentStatus cs)
	{
		float	ret = cs.damage_amount[(int)PhysType.ComponentType.T_aetop] +
					  cs.damage_amount[(int)PhysType.ComponentType.T_aerear] +
					  cs.damage_amount[(int)PhysType.ComponentType.T_aeleft] +
					  cs.damage_amount[(int)PhysType.ComponentType.T_aeright];

		return ret / 4;
	}
	private	static string	get_damage_value(Damage d, ref PhysType.LCarComponentStatus cs)
	{
		switch (d)
		{
		case	Damage.Radiator:
			return format_pct_damage(cs.damage_amount[(int)PhysType.ComponentType.T_tbradiator]);
		case	Damage.Engine:
			return format_pct_damage(cs.damage_amount[(int)PhysType.ComponentType.T_tbengine]);
		case	Damage.Aero:
			return format_pct_damage(get_aero_damage(ref cs));
		}
		return string.Empty;
	}
	private static float	get_dmg_switch_time()
	{
		return 3;
	}

	private void	set_val(RowID r, string s)
	{
		m_row[(int)r].val.text = s;
	}
	private void	set_label(RowID r, string s)
	{
		m_row[(int)r].label.text = s;
	}

	/// <summary>
	/// Builds three rows from children named Label1 to Label3 and Value1 to Value3; the count has
	/// to match RowID.
	/// </summary>
	private Row[]	make_rows()
	{
		Row[]	ret = new Row[3];

		for (int i = 0; i < ret.Length; i++)
		{
			ret[i] = new Row();
			ret[i].label = VSUtil.FindChildComponent<Text>(gameObject, "Label" + (i + 1));
			ret[i].val = VSUtil.FindChildComponent<Text>(gameObject, "Value" + (i + 1));
		}
		return ret;
	}
    /// <summary>
    /// m_damage_display is a struct field, so its members are assigned in place here. The critical
    /// animation objects are looked up by Transform and stored as GameObjects.
    /// </summary>
    private void make_damage_display()
    {
        m_damage_display.body_front = VSUtil.FindChildComponent<Image>(gameObject, "BodyFront");
        m_damage_display.body_left = VSUtil.FindChildComponent<Image>(gameObject, "BodyLeft");
        m_damage_display.body_right = VSUtil.FindChildComponent<Image>(gameObject, "BodyRight");
        m_damage_display.body_rear = VSUtil.FindChildComponent<Image>(gameObject, "BodyRear");
        m_damage_display.engine = VSUtil.FindChildComponent<Image>(gameObject, "Engine");
        m_damage_display.radiator = VSUtil.FindChildComponent<Image>(gameObject, "Radiator");

        m_damage_display.body_front_critical = VSUtil.FindChildComponent<Transform>(gameObject, "BodyFrontAnim").gameObject;
        m_damage_display.body_left_critical = VSUtil.FindChildComponent<Transform>(gameObject, "BodyLeftAnim").gameObject;
        m_damage_display.body_right_critical = VSUtil.FindChildComponent<Transform>(gameObject, "BodyRightAnim").gameObject;
        m_damage_display.body_rear_critical = VSUtil.FindChildComponent<Transform>(gameObject, "BodyRearAnim").gameObject;
        m_damage_display.tire_lf_critical = VSUtil.FindChildComponent<Transform>(gameObject, "TireLFAnim").gameObject;
        m_damage_display.tire_rf_critical = VSUtil.FindChildComponent<Transform>(gameObject, "TireRFAnim").gameObject;
        m_damage_display.tire_lr_critical = VSUtil.FindChildComponent<Transform>(gameObject, "TireLRAnim").gameObject;
        m_damage_display.tire_rr_critical = VSUtil.FindChildComponent<Transform>(gameObject, "TireRRAnim").gameObject;
        m_damage_display.engine_critical = VSUtil.FindChildComponent<Transform>(gameObject, "EngineAnim").gameObject;
        m_damage_display.radiator_critical = VSUtil.FindChildComponent<Transform>(gameObject, "RadiatorAnim").gameObject;
    }

	/// <summary>
	/// Thresholds are tested heaviest first, so they are expected to ascend. With light 0.25,
	/// medium 0.5 and heavy 0.75, a value of 0.6 gets the medium color, and any value below light
	/// gets the none color.
	/// </summary>
	private Color	get_damage_color(float damage_val)
	{
		if (damage_val >= m_heavy_damage_threshold)
		{
			return m_damage_heavy;
		}
		if (damage_val >= m_medium_damage_threshold)
		{
			return m_damage_medium;
		}
		if (damage_val >= m_light_damage_threshold)
		{
			return m_damage_light;
		}
		return m_damage_none;
	}
	private bool	is_critical(float damage_val)
	{
		return damage_val >= m_critical_damage_threshold;
	}

    /// <summary>
    /// Colors the four body panels from the aero components, and the engine and radiator images
    /// from their own amounts.
    /// </summary>
    private void    update_damage_display_colors(PhysType.LCarComponentStatus cs)
    {
        m_damage_display.body_front.color =
            get_damage_color(cs.damage_amount[(int)PhysType.ComponentType.T_aetop]);
        m_damage_display.body_left.color =
            get_damage_color(cs.damage_amount[(int)PhysType.ComponentType.T_aeleft]);
        m_damage_display.body_right.color =
            get_damage_color(cs.damage_amount[(int)PhysType.ComponentType.T_aeright]);
        m_damage_display.body_rear.color =
            get_damage_color(cs.damage_amount[(int)PhysType.ComponentType.T_aerear]);
        m_damage_display.engine.color =
            get_damage_color(cs.damage_amount[(int)PhysType.ComponentType.T_tbengine]);
        m_damage_display.radiator.color =
            get_damage_color(cs.damage_amount[(int)PhysType.ComponentType.T_tbradiator]);
    }
    /// <summary>
    /// Shows each toggled critical animation object while its component is at or above the critical
    /// threshold, and hides it otherwise.
    /// </summary>
    private void    update_damage_display_animations(PhysType.LCarComponentStatus cs)
    {
        m_damage_display.body_front_critical.SetActive(
            is_critical(cs.damage_amount[(int)PhysType.ComponentType.T_aetop]));
        m_damage_display.body_left_critical.SetActive(
            is_critical(cs.damage_amount[(int)PhysType.ComponentType.T_aeleft]));
        m_damage_display.body_right_critical.SetActive(
            is_critical(cs.damage_amount[(int)PhysType.ComponentType.T_aeright]));
        m_damage_display.body_rear_critical.SetActive(
            is_critical(cs.damage_amount[(int)PhysType.ComponentType.T_aerear]));
        m_damage_display.engine_critical.SetActive(
            is_critical(cs.damage_amount[(int)PhysType.ComponentType.T_tbengine]));
        m_damage_display.radiator_critical.SetActive(
            is_critical(cs.damage_amount[(int)PhysType.ComponentType.T_tbradiator]));
    }

    private void Awake()
    {
        m_row = make_rows();
        make_damage_display();
    }

    private void OnEnable()
    {
        m_dmg_time_remain = get_dmg_switch_time();
    }

	private void Update ()
    {
		PhysType.LCarComponentStatus	carStatus;
		// Reads the status of the focus car chosen by this panel's viewport index; the physics
		// call fills it as an out value.
		PhysDLL.LMPhysicsGetCarComponentStatus(out carStatus, DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx));
		set_val(RowID.EstimatedFuel, string.Format("{0} Laps", Mathf.RoundToInt(carStatus.est_fuel_laps)));
		// The WaterTemp row is filled from oil_temp, rounded to a whole number.
		set_val(RowID.WaterTemp, string.Format("{0}°", Mathf.RoundToInt(carStatus.oil_temp).ToString()));
		// Every 3 seconds of frame time the damage row moves to the next kind; the reset drops any
		// overshoot below zero rather than carrying it over.
		m_dmg_time_remain -= Time.deltaTime;
		if (m_dmg_time_remain < 0)
		{
			m_dmg_state = next_damage_state(m_dmg_state);
			m_dmg_time_remain = get_dmg_switch_time();
		}
		set_label(RowID.Damage, get_damage_label(m_dmg_state));
		set_val(RowID.Damage, string.Format("{0}%", get_damage_value(m_dmg_state, ref carStatus)));

        // update damage map
        update_damage_display_colors(carStatus);
        update_damage_display_animations(carStatus);
    }

	private void	NotifySlideOutComplete()
	{
	}

    /// <summary>
    /// Holds the cached damage-map images and their critical animation objects, filled once in
    /// Awake.
    /// </summary>
    private struct damage_display
    {
        public Image        body_front;
        public Image        body_left;
        public Image        body_right;
        public Image        body_rear;
        public Image        engine;
        public Image        radiator;

        public GameObject   body_front_critical;
        public GameObject   body_left_critical;
        public GameObject   body_right_critical;
        public GameObject   body_rear_critical;
        public GameObject   tire_lf_critical;
        public GameObject   tire_rf_critical;
        public GameObject   tire_lr_critical;
        public GameObject   tire_rr_critical;
        public GameObject   engine_critical;
        public GameObject   radiator_critical;
    }
}
