/*
 * Id-keyed data list over the career car number resource asset, exposed as ICareerCarNumberList.
 */
using DORNEMEX.Types;
using UnityEngine;

namespace DORNEMEX {
	public class CareerCarNumberList : IdDataList<CareerCarNumberResourceList, CareerCarNumberInfo, ICareerCarNumberInfo, CareerCarNumberId>, ICareerCarNumberList {
		public CareerCarNumberList(CareerCarNumberResourceList ccnrl) : base(ccnrl) {}
	}
}
