/*
 * How strictly a member must be present: default, allow null, or always.
 */
namespace Newtonsoft.Json
{
    public enum Required
    {
        Default,

        AllowNull,

        Always
    }
}
