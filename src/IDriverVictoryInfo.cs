/*
 * Id-keyed recipe for a driver's look: a gender, then bool flags paired with indices for skin and
 * eye materials, eyebrows, facial hair and hair, each with style and color indices where present.
 * A further flag goes with a star driver asset name and its skin and head indices, followed by one
 * blendshape index with its float value and an overall scale vector.
 */
using DORNEMEX;
using CharacterManager = DORNEMEX.CharacterManager;
using UnityEngine;

public interface IDriverVictoryInfo : IIdResourceType<DriverVictoryId>
{
	CharacterManager.Gender gender
	{
		get;
	}
	
	bool useSkin
	{
		get;
	}
	
	int skinMatIdx
	{
		get;
	}
	
	int eyeMatIdx
	{
		get;
	}
	
	bool useEyebrow
	{
		get;
	}
	
	int eyebrowStyleIdx
	{
		get;
	}
	
	int eyebrowColorIdx
	{
		get;
	}
	
	bool useFacialHair
	{
		get;
	}
	
	int facialHairStyleIdx
	{
		get;
	}
	
	int facialHairColorIdx
	{
		get;
	}
	
	bool useHair
	{
		get;
	}
	
	int hairStyleIdx
	{
		get;
	}
	
	int hairColorIdx
	{
		get;
	}
	
	bool useDriver
	{
		get;
	}
	
	string starDriverAssetName
	{
		get;
	}
	
	int driverSkinIdx
	{
		get;
	}
	
	int driverHeadIdx
	{
		get;
	}
	
	int blendshapeBodyIdx
	{
		get;
	}
	
	float blendshapeBodyVal
	{
		get;
	}
	
	Vector3 scale
	{
		get;
	}
}
