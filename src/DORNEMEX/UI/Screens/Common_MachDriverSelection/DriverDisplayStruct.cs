/*
 * Carries the persona to show and whether to show the paint-job control; the driver handler sets
 * display_paintjob only when the persona has more than one appearance.
 */
using DORNEMEX.Types;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Screens.Common_MachDriverSelection
{
    public struct DriverDisplayStruct
    {
	public PersonaId persona_id;

	public bool display_paintjob;

	public DriverDisplayStruct(PersonaId persona_id, bool display_paintjob)
	{
	    this.persona_id = persona_id;
	    this.display_paintjob = display_paintjob;
	}
    }
}
