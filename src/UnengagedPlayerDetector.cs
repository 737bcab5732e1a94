/// <summary>
/// Flags a player for disconnection when players stay inactive, using two checks run by Update each
/// frame. One adds up the time during which no player car is engaged. The other counts down ten
/// seconds after a green flag in race mode until a player operates the controls. When either check
/// runs out, it sets the flag that ShouldPlayerBeDisconnected returns, and the shown code never
/// clears it.
/// </summary>
public class UnengagedPlayerDetector
{
        public UnengagedPlayerDetector(DORNEMEXGameMaster gm)
        {
                m_unengaged_duration         = 0.0f;
                // A negative value means the green-flag countdown is disarmed; only
                // notify_new_flag arms it.
                m_green_flag_engagement_timer = -1.0f;
                m_should_disconnect           = false;

                m_gm  = gm;
                // Starts invalid, so a green flag that arrives before any race-mode notification
                // does not arm the countdown.
                m_rm  = PhysType.RaceMode.RM_INVALID;
                m_px  = DORNEMEXPhysXProvider.GetGlobal();

                m_gm.FlagStateChangedEvent   += notify_new_flag;
                m_gm.RestartNewRaceModeEvent += notify_new_racemode;
        }

	static bool is_car_engaged(DORNEMEXPhysXProvider px, int pcar)
	{
        	if (px.IsCarEngaged(pcar)) { return true; }        

                PhysType.LCarStats cs = new PhysType.LCarStats();
		PhysDLL.LMPhysicsGetCarStats(cs, pcar);
                // A car without the player bit counts as engaged, which keeps the idle timer at
                // zero.
                if ((cs.driver_status & PhysType.DriverStatus.DRIVERSTATUS_IS_PLAYER) == 0) { return true; }	

		return false;
	}

        static bool any_players(DORNEMEXGameMaster gm, System.Func<int, bool> test)
        {
                // With zero players the loop never runs, so the result is false and the idle time
                // keeps growing.
                for (int i=0; i<gm.GetPlayerCount(); ++i)
                {
                        if (test(gm.GetPlayerCar(i))) { return true; }
                }

                return false;
        }

        bool any_players_engaged()
        {
                return any_players(m_gm, car => is_car_engaged(m_px, car));
        }

        bool any_players_operating_controls()
        {
                return any_players(m_gm, car => m_px.IsCarOperatingControls(car));
        }

        void trigger()
        {
                m_should_disconnect = true;
        }

	void update_unengaged_players()
	{
                if (any_players_engaged())
		{
			m_unengaged_duration = 0f;
			return;
		}

                m_unengaged_duration += UnityEngine.Time.deltaTime;

                // At a steady 0.02 s per frame, this fires about 3001 frames after the last
                // engaged frame.
                if (m_unengaged_duration > 60.0f) { trigger(); }
	}

	void update_gf_unengagement()
	{
                if (m_green_flag_engagement_timer < 0.0f) { return; }

                // Any control input disarms the countdown until the next green flag.
                if (any_players_operating_controls())
                {
                        m_green_flag_engagement_timer = -1.0f;
                        return;
                }

		m_green_flag_engagement_timer -= UnityEngine.Time.deltaTime;

                // The timer is already negative after it fires, so it cannot fire again until it
                // is re-armed.
                if (m_green_flag_engagement_timer < 0.0f) { trigger(); }
	}

        void notify_new_racemode(PhysType.RaceMode rm)
        {
                m_rm = rm;
        }

        void notify_new_flag(PhysType.RaceFlag rf)
        {
                if (rf == PhysType.RaceFlag.RF_GREEN  &&  m_rm == PhysType.RaceMode.RM_RACE)
                {
                        m_green_flag_engagement_timer = 10.0f;
                }
                else
                {
                        m_green_flag_engagement_timer = -1.0f;
                }
        }

        public void Update()
        {
		update_unengaged_players();
		update_gf_unengagement();
        }

        public bool ShouldPlayerBeDisconnected()
        {
                return m_should_disconnect;
        }

        float m_unengaged_duration;
        float m_green_flag_engagement_timer;
        bool m_should_disconnect;
        DORNEMEXGameMaster m_gm;
        DORNEMEXPhysXProvider m_px;
        PhysType.RaceMode m_rm;
}
