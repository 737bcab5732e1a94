/*
 * Returns a temporary storage subdirectory for a given name.
 */
namespace DORNEMEX
{
    public interface IPlatformTemporaryStorage
    {
        string GetSubdir(string name);
    }
}
