/*
 * A mode that runs as a single IEnumerator sequence through Run.
 */
using System.Collections;
using System.Collections.Generic;

namespace DORNEMEX.UI
{
    public interface IModeRunner
    {
        IEnumerator Run();
    }
}
