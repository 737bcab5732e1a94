/*
 * Keeps the list of upgrade ids the player owns and turns them into one set of car tuning values
 * for a track type. Upgrade details come from the game data provider's upgrade catalog, looked up
 * by id through GSProxy. GetCarUpgrades starts from the default car values and adds the deltas of
 * every catalog upgrade of type BASE. It then adds the deltas of each owned upgrade, taking the
 * power, drag and grip deltas by track type. Saving wraps the owned-id list and loading replaces
 * it.
 */
using System.Collections.Generic;
using NHostData;
using DORNEMEX.UpgradeData;
using DORNEMEX.TrackData;
using DORNEMEX;
using System;

namespace DORNEMEX.GameState
{
	public interface IUpgradeCollection
	{
		bool            HasUpgrade          ( UpgradeId upgrade);
		void            AddUpgrade          ( UpgradeId upgrade );
		UpgradeId[]     GetOwnedUpgrades    ( );
		int             GetOwnedUpgradeCountByType(UpgradeType upgrade_type);
		NHostData.CarUpgrades GetCarUpgrades(TrackType track_type);
	}

	[Serializable]
	public class UpgradeCollection : IUpgradeCollection, IGameStateSaveable
	{
		/// <summary>
		/// Keeps the order upgrades were added and makes no duplicate check. An id added twice is
		/// counted twice by GetOwnedUpgradeCountByType and applied twice by GetCarUpgrades.
		/// </summary>
		List<UpgradeId>         m_upgrades;

		public UpgradeCollection()
		{
			m_upgrades = new List<UpgradeId>();
		}

		/// <summary>
		/// Every field changes only by adding its delta, so applying several upgrades sums their
		/// deltas onto the starting values.
		/// </summary>
		void apply_deltas_to_car_upgrades( ref NHostData.CarUpgrades u, ICarUpgradeDeltas d, TrackType track_type )
		{
			u.redline_factor            += d.redline_factor                 ;
			u.torque_peak_rpm_factor    += d.torque_peak_rpm_factor         ;
			u.power_peak_rpm_factor     += d.power_peak_rpm_factor          ;
			u.mass_factor               += d.mass_factor                    ;
			u.front_downforce           += d.front_downforce                ;
			u.rear_downforce            += d.rear_downforce                 ;
			u.front_compliance          += d.front_compliance               ;
			u.rear_compliance           += d.rear_compliance                ;
			u.brake_force               += d.brake_force                    ;
			u.damage_factor             += d.damage_factor                  ;
			u.breakdown_factor          += d.breakdown_factor               ;
			u.pitcrew_speed             += d.pitcrew_speed                  ;
			u.pitcrew_mistake_factor    += d.pitcrew_mistake_factor         ;

			// Speedways take the ss_ power and drag deltas with the ordinary grip deltas. Dirt
			// takes the dirt_ power and grip deltas with the ordinary drag delta. Every other
			// track type takes the ordinary four.
			switch(track_type) 
			{
			case TrackType.SPEEDWAY  : 
				u.power_factor          += d.ss_power_factor;
				u.drag_factor           += d.ss_drag_factor;
				u.front_grip            += d.front_grip;
				u.rear_grip             += d.rear_grip;
				break;
			case TrackType.DIRT      : 
				u.power_factor          += d.dirt_power_factor;
				u.front_grip            += d.dirt_front_grip;
				u.rear_grip             += d.dirt_rear_grip;
				u.drag_factor           += d.drag_factor;
				break;
			default                  : 
				u.power_factor          += d.power_factor;
				u.drag_factor           += d.drag_factor;
				u.front_grip            += d.front_grip;
				u.rear_grip             += d.rear_grip;
				break;
			}
		}

		public bool HasUpgrade( UpgradeId upgrade )
		{
			return m_upgrades.Contains( upgrade );
		}

		public void AddUpgrade( UpgradeId upgrade )
		{
			var ui = GSProxy.gameState.GetGameDataProvider().upgradeList.GetById( upgrade );

			if ( ui.hasPrerequisite )
			{
			}

			m_upgrades.Add( upgrade );
		}

		public UpgradeId[] GetOwnedUpgrades()
		{
			// Returns a new array, so a caller changing it leaves the owned list as it was.
			return m_upgrades.ToArray();
		}

		public int GetOwnedUpgradeCountByType(UpgradeType upgrade_type)
		{
			var upgrade_list = GSProxy.gameState.GetGameDataProvider().upgradeList;

			int count = 0;
			for ( int i = 0; i < m_upgrades.Count; ++i )
			{
				var u = upgrade_list.GetById( m_upgrades[i] );
				if ( u.type == upgrade_type )
				{
					++count;
				}
			}
			return count;
		}

		public NHostData.CarUpgrades GetCarUpgrades(DORNEMEX.TrackData.TrackType track_type)
		{
			var upgrades = CarDataProvider.MakeDefaultUpgrade();

			var upgrade_list = GSProxy.gameState.GetGameDataProvider().upgradeList;

			foreach (IUpgradeInfo u in upgrade_list)
			{
                // BASE upgrades are applied from the whole catalog, whether or not the player owns
                // them.
                if (u.type == UpgradeType.BASE)
                {
                    apply_deltas_to_car_upgrades(ref upgrades, u.upgradeDeltas, track_type);
                }
            }

			foreach ( var u in m_upgrades )
			{
                var uid = upgrade_list.GetById(u);
                
				apply_deltas_to_car_upgrades( ref upgrades, uid.upgradeDeltas, track_type );
			}
			return upgrades;
		}

		#region STATE_SAVEABLE interface
		private class UpgradeCollectionSaveable
		{
			public List<UpgradeId> upgradeList = new List<UpgradeId>();
		}

		public object GetSaveData()
		{
			// The save object holds the live list itself, not a copy, so later AddUpgrade calls
			// show up in it too.
			return new UpgradeCollectionSaveable() { upgradeList = this.m_upgrades };
		}

		/// <summary>
		/// Null or an object of another type returns false and leaves the current list as it was.
		/// On success the loaded list becomes the owned list by reference.
		/// </summary>
		public bool NotifyLoad(object data)
		{
			if (data == null)
			{
				return false;
			}
			
			UpgradeCollectionSaveable uc = null;
			if (data is UpgradeCollectionSaveable)
			{
				uc = (UpgradeCollectionSaveable)data;
			}
			else
			{
				return false;
			}

			this.m_upgrades = uc.upgradeList;
			return true;
		}
		#endregion
	}
}
