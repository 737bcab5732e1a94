/*
 * Builds the scene objects for one simulated car, reading its appearance id from the global car
 * list. MakeCarShell creates the car from that id. For a player car it also adds a
 * CarInstancePlayer and places a cockpit child at the car's origin, then hands the cockpit the
 * dash uniform and the steering wheel's car and player indices. GetWheelGraphics looks up wheel
 * graphics by the same appearance id, and MakeCarWheel returns an empty object.
 */
using UnityEngine;
using DORNEMEX;
using DORNEMEX.CarManager;

class CarGraphicalObjectCreator : ICarGraphicalObjectCreator {
	UnityEngine.GameObject ICarGraphicalObjectCreator.MakeCarShell(int car_idx) {
		CarList car_list = CarList.GetGlobal();
		CarAppearanceId appearance_id = car_list[car_idx].passport.appearance_id;

		GameObject car = CarManager.CreateSimCar(appearance_id, car_idx);
		if (car_list[car_idx].IsPlayerCar()) {
			CarInstancePlayer cip = car.AddComponent<CarInstancePlayer>();
			cip.SetCarNumber(car_idx);

			// GetCarAppearance reads the loaded-appearance cache, so LoadCarAppearance must
			// already have run for this id.
			ICarAppearance appearance = CarAppearanceManager.GetCarAppearance(appearance_id);

			// cockpit creation
			GameObject cockpit = CarManager.CreateCockpit(appearance.model);
			// The cockpit is parented first and its local pose zeroed after, so it sits exactly at
			// the car's origin whatever pose its prefab had.
			cockpit.transform.SetParent(car.transform);
			cockpit.transform.localPosition = Vector3.zero;
			cockpit.transform.localRotation = Quaternion.identity;

			DriverDashUniform ddu = cockpit.GetComponentInChildren<DriverDashUniform>();
			ddu.SetUniform(appearance.uniform);

			SteeringWheelController swc = DORNEMEXUtil.GetChildComponentInHierarchy<SteeringWheelController>(cockpit.transform);
			if (swc != null) {
				// TRICKY
				PlayerCarEntry pce = (PlayerCarEntry)car_list[car_idx];
				int player_idx = pce.player_idx;
				swc.SetCarIndex(car_idx, player_idx);
			}

			cip.SetCockpit(cockpit);
		}

		return car;
	}

	UnityEngine.GameObject ICarGraphicalObjectCreator.MakeCarWheel() {
		return new GameObject();
	}

	WheelGraphics ICarGraphicalObjectCreator.GetWheelGraphics(int car_idx) {
		CarList car_list = CarList.GetGlobal();
		
		WheelGraphics graphics = CarManager.GetWheelGraphicsUsingCarAppearance(car_list[car_idx].passport.appearance_id);

		return graphics;
	}
	
}
