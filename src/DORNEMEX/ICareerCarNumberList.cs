/*
 * Declares the data list of ICareerCarNumberInfo entries, keyed by CareerCarNumberId.
 */
namespace DORNEMEX
{
	public interface ICareerCarNumberList : IDataList<ICareerCarNumberInfo, CareerCarNumberId>
	{
	}
}
