/*
 * Id-keyed persona collection built from the persona resource list asset passed to its
 * constructor.
 */
using UnityEngine;

namespace DORNEMEX
{
    // PersonaId,Persona,IPersonaList,PersonaList,PersonaResourceList
	public class PersonaList : IdDataList<PersonaResourceList,Persona,IPersona,PersonaId>,IPersonaList
	{
		public PersonaList(PersonaResourceList prl):base(prl)
		{}
	}
}
