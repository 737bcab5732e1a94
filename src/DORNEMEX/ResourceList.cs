using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX
{
    // WHAT: a Scriptable base type that has an readonly interface. Since the items being enumerated are scriptable objects, we declare
    // both a "TBase" type and a "TExposed" type in this template.
    //
    // TBase is the Scriptable object type that Unity will import and be the storage location of our data.
    // TExposed is the interface that describes a way to access the data.
    public abstract class ResourceList<TBase, TExposed> : ScriptableObject, IEnumerable 
		where TBase : TExposed
    {
        [SerializeField]
		private List<TBase>			m_list;
        private IList<TExposed>		m_exp_list;
		
		protected ResourceList(){}
		
        protected virtual void OnEnable()
        {
			if( m_list != null )
            {
				// The read-only view is built once when Unity enables the asset; if m_list is
				// null, Count and the indexer throw.
				m_exp_list = m_list.ConvertAll<TExposed>(x=>(TExposed)x).AsReadOnly();
            }
        }

        protected delegate void TransformFn( IList<TExposed> list );

        /// <summary>
        /// Gives subclasses the exposed list; it is read-only, so the callback can read but not
        /// reorder or edit it.
        /// </summary>
        protected void transform_list( TransformFn transform_fn )
        {
            transform_fn( m_exp_list );
        }

        public int Count { get{ return m_exp_list.Count; } }
        public TExposed this[int i] { get{ return m_exp_list[i]; }}
		
		public IEnumerator GetEnumerator()
        {
			return m_exp_list.GetEnumerator();
        }

    }
}
