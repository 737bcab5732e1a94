/*
 * Read-only view of a car's look: an appearance id, textures for the primary wagon, its logo,
 * uniform, paint job and material map, a car model, a tire color string, and the car number both
 * as an int and as a sprite.
 */
using UnityEngine;
using DORNEMEX;
using CarManager = DORNEMEX.CarManager;

public interface ICarAppearance
{
	CarAppearanceId id
	{
		get;
	}

	Texture warWagonPrimary
	{
		get;
	}

	Texture warWagonLogo
	{
		get;
	}

	Texture uniform
	{
		get;
	}

	Texture paintjob
	{
		get;
	}

	Texture matmap
	{
		get;
	}
	
	CarManager.CarModel model
	{
		get;
	}
	
	string tireColor
	{
		get;
	}

	int car_number
	{
		get;
	}

	Sprite car_number_sprite
	{
		get;
	}
}
