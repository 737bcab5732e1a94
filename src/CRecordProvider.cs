/*
 * Collects per-car race records reported through NHostData.IRecordProvider. Each timed lap goes
 * into a sorted ten-slot best-lap list and a lap counter, and a race-over report stores that car's
 * finishing data. Lap reports are queued instead of being raised at once; DispatchNotifications
 * later replays them to NewLapEvent subscribers and empties the queue. Once every car has finish
 * data, ConsolidateRaceResults checks that finish places run 1..N exactly once and builds the
 * place-to-car table that GetCarByPlace and GetPlaceByCar require.
 */
using System.Collections.Generic;

public class CRecordProvider : NHostData.IRecordProvider
{
	/// <summary>
	/// Finish data set by RaceOver; a car whose finish_info is null has not finished.
	/// </summary>
	private class FinishInfo
	{
		public int laps_down;
		public int laps_led;
		public float racetime;
		public int finish_place;
	}

	public delegate void f_NotifyNewLap(int car, int lap, float time, int pos);

	private class CarInfo
	{
		/// <summary>
		/// The ten fastest lap times, kept in ascending order; unused slots hold float.MaxValue, so
		/// a car with no timed laps reports float.MaxValue as its best.
		/// </summary>
		public float[] best_lap_time;
		public int laps_accrued;
		public FinishInfo finish_info;

		public CarInfo()
		{
			best_lap_time = new float[10];
			for (int i = 0; i < best_lap_time.Length; ++i)
				best_lap_time[i] = float.MaxValue;
			finish_info = null;
			laps_accrued = 0;
		}
	};

	/// <summary>
	/// One NewLap call, held with its arguments until DispatchNotifications passes them to the
	/// event.
	/// </summary>
	private struct PendingLapNotification
	{
		private int car;
		private int lap;
		private float time;
		private int pos;

		public PendingLapNotification(int car, int lap, float time, int pos)
		{
			this.car = car;
			this.lap = lap;
			this.time = time;
			this.pos = pos;
		}

		public void Dispatch(f_NotifyNewLap f)
		{
			f(car, lap, time, pos);
		}
	}


	public event f_NotifyNewLap NewLapEvent;

	private CarInfo[] m_carinfo;
	/// <summary>
	/// Index is finish place minus one, value is car index. It is null until ConsolidateRaceResults
	/// runs and is set back to null by do_reset.
	/// </summary>
	private int[] m_car_by_place;
	/// <summary>
	/// Cleared by EnterDebugReplayMode and set again by do_reset; while false, queued laps are
	/// dropped instead of raised.
	/// </summary>
	private bool m_enable_notifications;
	/// <summary>
	/// Set only by NotifyConsolidateComplete and cleared only by the interface Reset.
	/// </summary>
	private bool m_consolidated;
	private List<PendingLapNotification> m_lap_notify;

	public CRecordProvider()
	{
		// The car count is read once, so every car index passed to the other methods must be below
		// it; resets keep the array length.
		int num_cars = CarList.GetGlobal().GetRacingCarCount();
		m_carinfo = new CarInfo[num_cars];
		for (int i = 0; i < num_cars; ++i)
		{
			m_carinfo[i] = new CarInfo();
		}

		m_lap_notify = new List<PendingLapNotification>(128);

		do_reset();
	}

	static bool be_verbose()
	{
		return false;
	}

    private void do_reset()
	{
		// Each CarInfo is replaced rather than cleared, so an array taken earlier from
		// GetBestLapTimesByCar keeps the old times.
		for (int i = 0; i < m_carinfo.Length; ++i)
			m_carinfo[i] = new CarInfo();

		m_car_by_place = null;

		m_enable_notifications = true;
	}

	bool is_record_consolidate_complete()
	{
		return m_car_by_place != null;
	}

	/// <summary>
	/// Inserts v in order and drops the slowest value off the end. Example: a = [50, 52, Max, …], v
	/// = 51: the first loop stops at i = 1; the second writes 51 there, carries 52 into slot 2, and
	/// carries each later value one slot on. If v is not below any entry, nothing changes; an equal
	/// time lands after the existing ones.
	/// </summary>
	private static void insert_lap_time(float[] a, float v)
	{
		int i = 0;
		for (; i < a.Length; ++i)
		{
			if (a[i] > v) break;
		}

		for (; i < a.Length; ++i)
		{
			float temp = a[i];
			a[i] = v;
			v = temp;
		}
	}

	void NHostData.IRecordProvider.Reset()
	{
		do_reset();
		m_consolidated = false;
	}

	void NHostData.IRecordProvider.NewLap(int car, int lap, float time, int pos)
	{
		CarInfo ci = m_carinfo[car];

		// Lap 0 is neither timed nor counted, but it is still queued for notification below.
		if (lap != 0)
		{
			insert_lap_time(ci.best_lap_time, time);
            ++ci.laps_accrued;
        }
        
		// A lap is queued only if a subscriber exists when it is reported.
		if (NewLapEvent != null)
			m_lap_notify.Add(new PendingLapNotification(car, lap, time, pos));
	}

	void NHostData.IRecordProvider.RaceOver(int car, int laps_down, int laps_led, float racetime, int current_place)
	{
		CarInfo ci = m_carinfo[car];

		if (be_verbose())
        {
        }

		// A second RaceOver for the same car replaces the earlier record.
		FinishInfo finfo = new FinishInfo();
		finfo.laps_down = laps_down;
		finfo.laps_led = laps_led;
		finfo.racetime = racetime;
		finfo.finish_place = current_place;

		ci.finish_info = finfo;
	}

	void NHostData.IRecordProvider.SetDamageReport(ref NHostData.DamageReport src_DamageReport, int player_id)
	{
	}

	float NHostData.IRecordProvider.GetRecordLapTime(int player_id)
	{
		DORNEMEXOptionsHub opts_hub = DORNEMEXOptionsHub.GetGlobal();

		float num = DORNEMEX.GameState.GSProxy.playerState.GetTrackRecord(opts_hub.GetLeague(), opts_hub.GetEventInfo().track.id, player_id).fastest_lap;
		// A stored fastest lap at or below Mathf.Epsilon counts as no record and is reported as
		// 999.999.
		return ((num > UnityEngine.Mathf.Epsilon) ? num : 999.999f);
	}

	public int GetCarByPlace(int place)
	{
		// Only valid after ConsolidateRaceResults; place is zero-based.
		DORNEMEXDebug.Assert(m_car_by_place != null);
		return m_car_by_place[place];
	}

	public int GetPlaceByCar(int car)
	{
		DORNEMEXDebug.Assert(m_car_by_place != null);
		for (int i = 0; i < m_car_by_place.Length; ++i)
		{
			if (m_car_by_place[i] == car) return i;
		}

		// Reached only when the car is not in the table; -1 follows the panic.
		DORNEMEXDebug.Panic("DORNEMEXRecord: Car cannot be found in the car by place list");
		return -1;
	}

	public float[] GetBestLapTimesByCar(int car)
	{
		return m_carinfo[car].best_lap_time;
	}

	public float GetBestLapTimeByCar(int car)
	{
		return m_carinfo[car].best_lap_time.Length > 0 ? m_carinfo[car].best_lap_time[0] : -1.0f;
	}

	public int GetLapsAccruedByCar(int car)
	{
		return m_carinfo[car].laps_accrued;
	}

	public int GetLapsLedByCar(int car)
	{
		// These three getters require RaceOver to have been called for the car.
		DORNEMEXDebug.Assert(m_carinfo[car].finish_info != null);
		return m_carinfo[car].finish_info.laps_led;
	}

	public float GetRaceTimeByCar(int car)
	{
		DORNEMEXDebug.Assert(m_carinfo[car].finish_info != null);
		return m_carinfo[car].finish_info.racetime;
	}
	
	public int GetLapsDownByCar(int car)
	{
		DORNEMEXDebug.Assert(m_carinfo[car].finish_info != null);
		return m_carinfo[car].finish_info.laps_down;
	}
	
	/// <summary>
	/// Cars without finish data are skipped; the result is 0 when none has finished.
	/// </summary>
	public int GetMostLedLaps()
	{
		int num_laps = 0;
		for (int i = 0; i < m_carinfo.Length; ++i)
		{
			FinishInfo f = m_carinfo[i].finish_info;
			if (f != null)
				num_laps = DORNEMEXMath.iMax(num_laps, f.laps_led);
		}
		return num_laps;
	}
	
	public void DispatchNotifications()
	{
		if (m_enable_notifications)
		{
			if (NewLapEvent != null)
			{
				for (int i = 0; i < m_lap_notify.Count; ++i)
				{
					m_lap_notify[i].Dispatch(NewLapEvent);
				}
			}
		}
		// The queue is emptied even when nothing was raised, so those laps are never delivered
		// later.
		m_lap_notify.Clear();
	}

	public void AbandonResults()
	{
		// Unlike the interface Reset, this leaves m_consolidated unchanged.
		do_reset();
	}

	public bool HasConsolidated()
	{
		return m_consolidated;
	}
	
	public void NotifyConsolidateComplete()
	{
		m_consolidated = true;
	}
	
	private void dump_race_results()
	{
		for (int i = 0; i < m_carinfo.Length; ++i)
		{
			CarInfo ci = m_carinfo[i];
			FinishInfo fi = ci.finish_info;
			if (fi == null) continue;
		}
	}

	/// <summary>
	/// Returns null when every car has a finish place from 1 to the car count exactly once,
	/// otherwise a message. Example with three cars at places 1, 3, 3: the third car sees places[2]
	/// already set and gets "Duplicate place.".
	/// </summary>
	private string sanity_test_race_results()
	{
		bool[] places = new bool[m_carinfo.Length];
		for (int i = 0; i < places.Length; ++i) places[i] = false;

		for (int i = 0; i < m_carinfo.Length; ++i)
		{
			CarInfo ci = m_carinfo[i];
			FinishInfo fi = ci.finish_info;
			if (fi == null) return "Not all cars have a race result";

			int pl = fi.finish_place - 1;
			if (pl < 0 || pl >= m_carinfo.Length) return "Place out of range.";
			if (places[pl]) return "Duplicate place.";
			
			places[pl] = true;
		}

		for (int i = 0; i < places.Length; ++i)
			if (!places[i]) return "Missing Place";

		return null;
	}

	public void ConsolidateRaceResults()
	{
		DORNEMEXDebug.Assert(PhysDLL.GetRaceMode() == PhysType.RaceMode.RM_RACE, "Current mode is not race mode", new object[] { });

		string sanity_test = sanity_test_race_results();
		if (sanity_test != null)
		{
			dump_race_results();
			DORNEMEXDebug.Assert(false, sanity_test, new object[] { });
		}

		// Inverts finish places. Example: car 0 at place 2 and car 1 at place 1 give [1, 0]. This
		// does not set m_consolidated.
		m_car_by_place = new int[m_carinfo.Length];
		for (int i = 0; i < m_carinfo.Length; ++i)
		{
			CarInfo ci = m_carinfo[i];
			int place = ci.finish_info.finish_place - 1;
			m_car_by_place[place] = i;
		}
	}

	public bool IsCarFinished(int car)
	{
		return (m_carinfo[car].finish_info != null);
	}

	public bool IsAnyCarFinished()
	{
		for (int i = 0; i < m_carinfo.Length; ++i)
			if (IsCarFinished(i))
				return true;
		return false;
	}

	/// <summary>
	/// True when there are no cars.
	/// </summary>
	public bool AreAllCarsFinished()
	{
		for (int i = 0; i < m_carinfo.Length; ++i)
			if (!IsCarFinished(i))
				return false;
		return true;
	}

	public void EnterDebugReplayMode()
	{
		m_enable_notifications = false;
	}	
}
