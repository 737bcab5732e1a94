using UnityEngine;

/// <summary>
/// The race's car factory until the car manager installs its own: bare objects for the shells and
/// wheels, and no wheel graphics.
/// </summary>
class PlaceholderCarGraphicalObjectCreator : ICarGraphicalObjectCreator {
	GameObject ICarGraphicalObjectCreator.MakeCarShell(int car_idx) {
		return new GameObject("Car" + car_idx);
	}

	GameObject ICarGraphicalObjectCreator.MakeCarWheel() {
		return new GameObject();
	}

	WheelGraphics ICarGraphicalObjectCreator.GetWheelGraphics(int car_idx) {
		return null;
	}
}
