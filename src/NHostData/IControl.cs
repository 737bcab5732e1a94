/*
 * One input control, read as an analog float or a digital bool, with a presence check.
 */
namespace NHostData
{
    public interface IControl
    {
        bool IsDigital();
        float ReadAnalog(); 
        bool  ReadDigital();
        bool IsPresent();
    }
}
