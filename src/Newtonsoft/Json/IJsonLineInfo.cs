/*
 * Position within JSON text; check HasLineInfo before using LineNumber and LinePosition.
 */
namespace Newtonsoft.Json
{
    public interface IJsonLineInfo
    {
        bool HasLineInfo();

        int LineNumber { get; }
        int LinePosition { get; }
    }
}
