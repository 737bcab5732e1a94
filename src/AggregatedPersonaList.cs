using UnityEngine;
using System.Collections;

using System.Collections.Generic;
using DORNEMEX;

/// <summary>
/// Presents several persona lists as one list without copying them. Lists keep the order they were
/// added in.
/// </summary>
public class AggregatedPersonaList : BasePersonaList
{
    /// <summary>
    /// The list is stored by reference, so later changes to it show up in Count and in the indexer.
    /// </summary>
    public void AddList(IPersonaList l)
    {
        m_l.Add(l);
    }

	// returns the combined length of all the personas in each list
    public override int Count
    {
        get
        {
            int total_length = 0;
            for (int i = 0, count = m_l.Count; (i < count); ++i)
            {
                total_length += m_l[i].Count;
            }

            return total_length;
        }
    }

    public override IPersona this[int idx]
    {
        get
        {
            // go through each list looking for the element at the requested index
            for (int i = 0, count = m_l.Count; (i < count); ++i)
            {
                if(idx < m_l[i].Count)
                {
                    // return the requested element when we find its list
                    return m_l[i][idx];
                }

                // else, decrement the index by the list length and go to the next list
                idx -= m_l[i].Count;
            }

            // Indexes at or beyond the combined Count give null rather than throwing.
            return null;
        }
    }

    public AggregatedPersonaList()
    {
        m_l = new List<IPersonaList>();
    }

    private IList<IPersonaList> m_l;    // list of personas to aggregate
}
