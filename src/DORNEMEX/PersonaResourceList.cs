/*
 * Editor-creatable asset that stores Persona entries keyed by PersonaId and exposes them as
 * IPersona.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace DORNEMEX
{
    [Serializable]
    [CreateAssetMenu(fileName = "New Persona List.asset", menuName = "DORNEMEX/Persona List")]
	public class PersonaResourceList : IdResourceList<Persona,IPersona,PersonaId> {}
}
