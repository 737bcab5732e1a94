/*
 * Read-only wrapper that forwards count, indexing and enumeration to a ResourceList. Each element
 * is returned as the TExposed type.
 */
using System.Collections.Generic;
using System.Collections;

namespace DORNEMEX
{
    /// <summary>
    /// The constraint TBase : TExposed is what lets stored TBase entries be handed out as TExposed.
    /// </summary>
    public class DataList<TResourceList, TBase, TExposed>
        : System.Collections.IEnumerable
        where TResourceList : ResourceList<TBase, TExposed>
        where TBase : TExposed
    {
        protected TResourceList m_rl;
        public DataList(TResourceList rl) { m_rl = rl; }

        public virtual int Count
        {
            get { return m_rl.Count; }
        }

        public virtual TExposed this[int i]
        {
            get { return m_rl[i]; }
        }

        public virtual System.Collections.IEnumerator GetEnumerator()
        {
            return m_rl.GetEnumerator();
        }
    }
}
