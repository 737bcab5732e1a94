/*
 * Integer-valued id for career car numbers; serialization is what sets its value.
 */
using System;

[Serializable]
public class CareerCarNumberId : BaseIdType<int, CareerCarNumberId> {
	public CareerCarNumberId() { }
	private CareerCarNumberId(int val) : base(val) { }
}
