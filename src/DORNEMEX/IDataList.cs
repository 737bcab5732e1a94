/*
 * Read-only list contract: access by position or id, plus non-generic enumeration redeclaring
 * IEnumerable's.
 */
using System.Collections;

namespace DORNEMEX
{
	public interface IDataList<TExposed, TId> : IEnumerable
	{
		int Count
		{
			get;
		}

		TExposed this[int i]
		{
			get;
		}

		TExposed GetById(TId id);

		bool ContainsId(TId id);

		new IEnumerator GetEnumerator();
	}
}
