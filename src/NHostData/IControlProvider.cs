/*
 * Looks up an IControl by ControlType and controller index.
 */
namespace NHostData
{
    public interface IControlProvider
    {
        IControl GetControl( ControlType control_type, int controller_idx );
    }
}
