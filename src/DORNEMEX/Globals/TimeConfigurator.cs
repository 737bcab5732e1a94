/*
 * Declares an empty class that derives from Singleton of itself and adds no members.
 */
using DORNEMEX.Types;
using DORNEMEX;

namespace DORNEMEX.Globals
{
    public class TimeConfigurator : Singleton<TimeConfigurator>
    {
    }
} // namespace DORNEMEX.Globals
