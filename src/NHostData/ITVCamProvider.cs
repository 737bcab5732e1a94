/*
 * Fetches TV camera origin and data by index; each call returns a bool alongside its out struct.
 */
namespace NHostData
{
    public interface ITVCamProvider
    {
        bool GetOrigin( out TVCamOriginData dst , int idx );
        bool GetData( out TVCamData dst , int idx );
    }
}
