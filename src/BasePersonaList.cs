/*
 * Gives any indexed persona list a linear lookup by id that returns the first match or null, a
 * containment test built on it, and enumeration in index order; subclasses supply storage through
 * Count and the indexer.
 */
using DORNEMEX;
using System.Collections;
using System.Collections.Generic;

public abstract class BasePersonaList : IPersonaList {
	public IPersona GetById(PersonaId id) {
		for (int i = 0; i < Count; i++) {
			if (this[i].id == id) {
				return this[i];
			}
		}
		return null;
	}

	public IEnumerator GetEnumerator() {
		for (int i = 0; i < Count; i++) {
			yield return this[i];
		}
		yield break;
	}

	public virtual bool ContainsId(PersonaId id) {
		return GetById(id) != null;
	}

	public abstract int Count { get; }
	public abstract IPersona this[int i] { get; }
}
