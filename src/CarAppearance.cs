using UnityEngine;
using DORNEMEX;

/// <summary>
/// A loaded car appearance: the textures, model and number one paint scheme draws with.
/// </summary>
public class CarAppearance : ICarAppearance
{
	public CarAppearanceId id { get; set; }
	public Texture warWagonPrimary { get; set; }
	public Texture warWagonLogo { get; set; }
	public Texture uniform { get; set; }
	public Texture paintjob { get; set; }
	public Texture matmap { get; set; }
	public DORNEMEX.CarManager.CarModel model { get; set; }
	public string tireColor { get; set; }
	public int car_number { get; set; }
	public Sprite car_number_sprite { get; set; }

	/// <summary>
	/// The pace car has no paint scheme of its own: only its id and model are set.
	/// </summary>
	public static CarAppearance CreatePaceCarAppearance()
	{
		return new CarAppearance { id = CarAppearanceId.PACE_CAR_ID, model = DORNEMEX.CarManager.CarModel.PACE_CAR };
	}
}
