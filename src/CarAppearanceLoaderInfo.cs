/*
 * Serialized record of what loading one car appearance needs: the bundle name, the named pieces
 * for the war wagon, pit crew uniform, paint job, material map, number sprite and tire color, plus
 * the car number and car model. Values arrive only through Unity serialization, since the fields
 * are private and have no setters, and they are exposed read-only.
 */
using UnityEngine;

[System.Serializable]
public class CarAppearanceLoaderInfo {
	[SerializeField]
	private CarAppearanceId m_id;
	[SerializeField]
	private string m_bundle_name;
	[SerializeField]
	private string m_war_wagon_primary;
	[SerializeField]
	private string m_war_wagon_logo;
	[SerializeField]
	private string m_pit_crew_uniform;
	[SerializeField]
	private string m_paintjob_name;
	[SerializeField]
	private string m_matmap_name;
	/// <summary>
	/// Stays 0 unless the serialized data supplies a number.
	/// </summary>
	[SerializeField]
	private int m_car_number = 0;
	[SerializeField]
	private string m_car_number_sprite;
	[SerializeField]
	private DORNEMEX.CarManager.CarModel m_car_model;
	[SerializeField]
	private string m_tire_color;

	public CarAppearanceId id { get { return m_id; } }
	public string bundleName { get { return m_bundle_name; } }
	public string warWagonPrimary { get { return m_war_wagon_primary; } }
	public string warWagonLogo { get { return m_war_wagon_logo; } }
	public string pitCrewUniform { get { return m_pit_crew_uniform; } }
	public string paintjobName { get { return m_paintjob_name; } }
	public string matmapName { get { return m_matmap_name; } }
	public int carNumber { get { return m_car_number; } }
	public string carNumberSprite { get { return m_car_number_sprite; } }
	public DORNEMEX.CarManager.CarModel carModel { get { return m_car_model; } }
	public string tireColor { get { return m_tire_color; } }
}
