/*
 * Contract for objects that load DLC through an IEnumerator the caller steps.
 */
using System.Collections;

namespace DORNEMEX
{
	public interface IDLCLoadable
	{
		IEnumerator LoadDLC();
	}
}
