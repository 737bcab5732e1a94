/*
 * Holds the decal materials assigned in the inspector for one car model and league, and
 * GetMaterial maps a decal group to one of those materials.
 */
using UnityEngine;
using DORNEMEX.UI.PaintKitTextureBuilder;

namespace DORNEMEX
{
	internal class PaintKitDecalSet : MonoBehaviour
	{
		[SerializeField] public CarManager.CarModel m_car_model;
		[SerializeField] public LeagueType m_league;
		[SerializeField] public Material m_hood;
		[SerializeField] public Material m_decklid;
		[SerializeField] public Material m_rear_tv;
		[SerializeField] public Material m_front_wheel;
		[SerializeField] public Material m_rear_wheel;
		[SerializeField] public Material m_number_sprite; // For hood and deck number decals.
		[SerializeField] public MeshRenderer[] m_number_mesh_renderers;

		public Material GetMaterial( PaintKitCarTextureBuilder.DecalGraphicGroups group )
		{
			switch ( group )
			{
				case PaintKitCarTextureBuilder.DecalGraphicGroups.HOOD: return m_hood;
				case PaintKitCarTextureBuilder.DecalGraphicGroups.DECKLID: return m_decklid;
				case PaintKitCarTextureBuilder.DecalGraphicGroups.REAR_TV: return m_rear_tv;
				case PaintKitCarTextureBuilder.DecalGraphicGroups.FRONT_WHEEL: return m_front_wheel;
				// Any group other than the four listed cases, including the rear wheel, falls
				// through to the rear wheel material.
				default: return m_rear_wheel;
			}
		}
	}
}
