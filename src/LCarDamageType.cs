/// <summary>
/// Damage indices into PhysType.LCarComponentStatus.damage_amount, named by corner. The four aero
/// corners are the four aero panels of PhysType.ComponentType.
/// </summary>
public enum LCarDamageType
{
	LM_CDMGTYPE_ENGINE = (int)PhysType.ComponentType.T_tbengine,
	LM_CDMGTYPE_WHEEL_FL = (int)PhysType.ComponentType.T_tbwheelLF,
	LM_CDMGTYPE_WHEEL_FR = (int)PhysType.ComponentType.T_tbwheelRF,
	LM_CDMGTYPE_WHEEL_RL = (int)PhysType.ComponentType.T_tbwheelLR,
	LM_CDMGTYPE_WHEEL_RR = (int)PhysType.ComponentType.T_tbwheelRR,
	LM_CDMGTYPE_AERO_FL = (int)PhysType.ComponentType.T_aeleft,
	LM_CDMGTYPE_AERO_FR = (int)PhysType.ComponentType.T_aeright,
	LM_CDMGTYPE_AERO_BL = (int)PhysType.ComponentType.T_aerear,
	LM_CDMGTYPE_AERO_BR = (int)PhysType.ComponentType.T_aetop,
}
