/*
 * A resource list that also indexes its items by id. OnEnable runs the base setup, then hands
 * fill_dict to transform_list, which puts every non-null item into a dictionary. GetById reads
 * that dictionary and returns default when the id is absent.
 */
using System;
using System.Collections.Generic;

namespace DORNEMEX
{
	public abstract class IdResourceList<TBase, TExposed, TId> : ResourceList<TBase, TExposed>
		where TBase : TExposed
		where TExposed : IIdResourceType<TId>
		where TId : IEquatable<TId>
	{
		protected IdResourceList()
		{
		}

		private void fill_dict(IList<TExposed> list)
		{
			if (list != null)
			{
				foreach (TExposed item in list)
				{
					if (item != null)
					{
						// The indexer assignment overwrites earlier entries, so with duplicate ids
						// the last item wins and no exception is raised.
						m_dict[item.id] = item;
					}
				}
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			transform_list(fill_dict);
		}

		public TExposed GetById(TId id)
		{
			if (m_dict.ContainsKey(id))
			{
				return m_dict[id];
			}
			// For reference types this is null, which ContainsId in IdDataList reads as absent.
			return default(TExposed);
		}

		private IDictionary<TId, TExposed> m_dict = new Dictionary<TId, TExposed>();
	}
}
