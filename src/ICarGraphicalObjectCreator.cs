/*
 * Factory contract that builds a shell GameObject for a car index, builds a wheel GameObject with
 * no index, and returns wheel graphics per car index.
 */
using UnityEngine;

public interface ICarGraphicalObjectCreator
{
	GameObject MakeCarShell(int car_idx);
	GameObject MakeCarWheel();

	WheelGraphics GetWheelGraphics(int car_idx);
}
