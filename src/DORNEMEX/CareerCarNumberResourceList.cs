/*
 * Editor-created asset listing career car number entries, keyed by their CareerCarNumberId for the
 * data list built over it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX {
	[Serializable]
	[CreateAssetMenu(fileName = "New Career Car Number List.asset", menuName = "DORNEMEX/Career Car Number List")]
	public class CareerCarNumberResourceList : IdResourceList<CareerCarNumberInfo, ICareerCarNumberInfo, CareerCarNumberId> {
		public CareerCarNumberResourceList() { }
	}
}
