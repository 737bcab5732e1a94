/*
 * Holds the per-player garage setups and answers per-car setup and upgrade queries. The
 * constructor registers the instance as the global that GetGlobal returns. It then seeds two
 * player slots from the track's default setup, after the current league's tweaker has adjusted
 * that setup. Player cars are found in CarList and served from their slot. Other cars get freshly
 * built AI setups and default upgrades.
 */
using D2DConvertedDataWarehouse;
using NHostData;

public class CarDataProvider : ICarDataProvider
{
    ID2DConvertedTrackData m_td;
    GarageSetup[] m_player_setup;

    static CarDataProvider g_global;

    public CarDataProvider (ID2DConvertedTrackData td)
    {
        // The most recently constructed instance replaces any earlier global.
        g_global =
                this
                ;
        m_td =
                td
                ;
        // Two slots, indices 0 and 1. m_td is already set at this point, which matters because
        // GetDefaultPlayerSetup reads it.
        m_player_setup =
                new GarageSetup [2]
                ;
        for (int player_idx = 0;
                player_idx < m_player_setup.Length;
                player_idx++
                    )
        {
            m_player_setup[player_idx] =
                    GetDefaultPlayerSetup()
                    ;
        }
    }

    /// <summary>
    /// Starts from default upgrades. When the game state has an upgrade collection, these are
    /// replaced with that collection's upgrades for the track type of the current event.
    /// </summary>
    static CarUpgrades make_player_upgrade()
    {
        CarUpgrades res =
                MakeDefaultUpgrade()
                ;
        DORNEMEX.GameState.IUpgradeCollection upgrades =
                DORNEMEX.GameState.GSProxy.gameState.GetUpgrades()
                ;
        if (upgrades != null)
        {
            DORNEMEXOptionsHub hub =
                    DORNEMEXOptionsHub.GetGlobal()
                    ;
            IEventInfo eventinfo =
                    hub.GetEventInfo()
                    ;
            res =
                    upgrades.GetCarUpgrades(eventinfo.track.trackType)
                    ;
        }
        return res;
    }

    ID2DTrackDataTweaker get_tweaker()
    {
        return
                m_td.GetTweaker(DORNEMEXOptionsHub.GetGlobal().GetLeague())
                ;
    }

    static bool is_player_car(int car_idx)
    {
        return
                CarList.GetGlobal()[car_idx].IsPlayerCar()
                ;
    }

    public static CarUpgrades MakeDefaultUpgrade()
    {
        CarUpgrades up =
                new CarUpgrades()
                ;

        up.valid = true;
        up.power_factor = 1;
        up.redline_factor = 1;
        up.torque_peak_rpm_factor = 1;
        up.power_peak_rpm_factor = 1;
        up.mass_factor = 1;
        up.drag_factor = 1;
        up.front_grip = 1;
        up.rear_grip = 1;
        up.front_downforce = 0;
        up.rear_downforce = 0;
        up.front_compliance = 0;
        up.rear_compliance = 0;
        up.brake_force = 1;
        up.damage_factor = 1;
        up.breakdown_factor = 1;
        up.pitcrew_speed = 1;
        up.pitcrew_mistake_factor = 1;

        return up;
    }

    /// <summary>
    /// player_idx must be 0 or 1; any other index makes the array access throw
    /// IndexOutOfRangeException.
    /// </summary>
    public GarageSetup GetPlayerSetup(int player_idx)
    {
        return m_player_setup[player_idx];
    }

    /// <summary>
    /// Not cached: each call reads the track's player setup and runs it through the tweaker for
    /// whichever league is selected at that moment.
    /// </summary>
    public GarageSetup GetDefaultPlayerSetup()
    {
        GarageSetup gs =
                m_td.GetPlayerSetup()
                ;
        return
                get_tweaker().TweakPlayerSetup(gs)
                ;
    }

    public void SetPlayerSetup(int player_idx, GarageSetup s)
    {
        m_player_setup[player_idx] = s;
    }

    #region ICarDataProvider interface
    /// <summary>
    /// A player car receives its player's setup. AI cars get a fresh tweaked AI setup on each call.
    /// </summary>
    void ICarDataProvider.GetSetupByCarNumber(out GarageSetup setup, int car_idx)
    {
        if (!is_player_car(car_idx))
        {
            setup =
                    get_tweaker().TweakAISetup(m_td.GetAISetup())
                    ;
        }
        else
        {
            // The car's list entry is cast to PlayerCarEntry, so a player-typed entry of another
            // class would throw InvalidCastException; the entry's player_idx picks the slot.
            setup =
                    m_player_setup[((PlayerCarEntry)CarList.GetGlobal()[car_idx]).player_idx]
                    ;
        }
    }

    void ICarDataProvider.GetUpgradesByCarNumber(out CarUpgrades up, int car_number)
    {
        if (is_player_car(car_number))
        {
            up =
                    make_player_upgrade()
                    ;
        }
        else
        {
            up =
                    MakeDefaultUpgrade()
                    ;
        }
    }
    #endregion

    public static CarDataProvider GetGlobal()
    {
        DORNEMEXDebug.Assert(
                g_global != null
                )
                ;
        return
                g_global
                ;
    }
}
