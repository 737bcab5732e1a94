using System.Collections.ObjectModel;
using CalmeNo;
using UnityEngine;

/// <summary>
/// The pit stalls of the track scene ("PitStalls"), most preferred first, handed out on awake: the
/// racing cars take the stalls in car order, the pace car its own stall. A car left without a stall
/// has stall -1.
/// </summary>
public class DORNEMEXPitStallProvider : NHostData.IPitStallProvider
{
	ReadOnlyCollection<DORNEMEXPitStalls.PitStall> m_stalls = new ReadOnlyCollection<DORNEMEXPitStalls.PitStall>(new DORNEMEXPitStalls.PitStall[0]);

	public void NotifyAwake()
	{
		var pit_stalls = DORNEMEXUtil.FindObjectComponent<DORNEMEXPitStalls>("PitStalls", DORNEMEXUtil.FindObjectComponentVerbosity.WARN_ON_MISSING_OBJECTS);
		if (pit_stalls != null) m_stalls = pit_stalls.GetSortedPitStallList();

		CarList cl = CarList.GetGlobal();
		int next = 0;
		for (int car = 0; car < cl.Count(); ++car)
		{
			if (cl[car].car_type == PhysType.CarType.PACE_CAR)
			{
				cl[car].pitstall_idx = find_pacecar_stall();
				continue;
			}
			while (next < m_stalls.Count && m_stalls[next].IsPaceCar()) ++next;
			cl[car].pitstall_idx = next < m_stalls.Count ? next++ : -1;
		}
	}

	int find_pacecar_stall()
	{
		for (int i = 0; i < m_stalls.Count; ++i) if (m_stalls[i].IsPaceCar()) return i;
		return -1;
	}

	int NHostData.IPitStallProvider.GetStallCount()
	{
		return m_stalls.Count;
	}

	void NHostData.IPitStallProvider.GetStallLocOr(out Point2D loc, out Point2D or, int stall_idx)
	{
		DORNEMEXPitStalls.PitStall s = m_stalls[stall_idx];
		loc = new Point2D(s.position.x, s.position.z);
		or = new Point2D(s.forward.x, s.forward.z);
	}

	public int GetStallForCar(int car_num)
	{
		return CarList.GetGlobal()[car_num].pitstall_idx;
	}

	/// <summary>
	/// The car's stall as a frame: at the stall position, z along the stall's forward, y up.
	/// </summary>
	void NHostData.IPitStallProvider.GetPitFrameForCar(out Frame dst, int car_num)
	{
		DORNEMEXPitStalls.PitStall s = m_stalls[GetStallForCar(car_num)];
		Vector3 z = new Vector3(s.forward.x, 0f, s.forward.z).normalized;
		Vector3 y = Vector3.up;
		Vector3 x = Vector3.Cross(y, z);
		dst.origin = new Point3D(s.position);
		dst.rot.basis_x = new Point3D(x);
		dst.rot.basis_y = new Point3D(y);
		dst.rot.basis_z = new Point3D(z);
	}
}
