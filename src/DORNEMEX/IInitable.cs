/*
 * Reports through IsInited whether an object has been initialized.
 */
namespace DORNEMEX
{
    public interface IInitable
    {
        bool IsInited();
    }
}
