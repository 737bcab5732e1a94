/*
 * Id-keyed resource giving a car number together with a full-size and a small sprite.
 */
using UnityEngine;

public interface ICareerCarNumberInfo : IIdResourceType<CareerCarNumberId>
{
	int carNumber
	{
		get;
	}
	
	Sprite numTexture
	{
		get;
	}

	Sprite numSmallTexture
	{
		get;
	}
}
