/*
 * Declares the data list of IPersona entries, keyed by PersonaId.
 */
namespace DORNEMEX
{
	public interface IPersonaList : IDataList<IPersona, PersonaId>
	{
	}
}
