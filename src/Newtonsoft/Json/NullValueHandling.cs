/*
 * Whether null values are included or skipped.
 */
namespace Newtonsoft.Json
{
    public enum NullValueHandling
    {
        Include,
        Ignore
    }
}
