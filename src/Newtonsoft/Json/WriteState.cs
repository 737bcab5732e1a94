/*
 * The state of a JSON writer, from Error at 0 to Start at 6.
 */
namespace Newtonsoft.Json
{
    public enum WriteState
    {
        Error,

        Closed,

        Object,

        Array,

        Constructor,

        Property,

        Start
    }
}
