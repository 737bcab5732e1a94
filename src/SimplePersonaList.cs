/*
 * Persona list over a caller-supplied List held by reference; SetList swaps it, and a null list
 * makes Count and the indexer throw.
 */
using DORNEMEX;
using System.Collections.Generic;

public class SimplePersonaList : BasePersonaList {
	private List<IPersona> m_personas = new List<IPersona>();

	public SimplePersonaList(List<IPersona> l) {
		m_personas = l;
	}

	public void SetList(List<IPersona> l) {
		m_personas = l;
	}

	public override int Count {
		get {
			return m_personas.Count;
		}
	}

	public override IPersona this[int i] {
		get {
			return m_personas[i];
		}
	}
}
