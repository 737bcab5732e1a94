/*
 * Pit and rolling start parameters: pit speed and side, restart intercar, flag offset, and start
 * timing that depends on whether the intro is long.
 */
namespace NHostData
{
    public interface IPitInfoProvider
    {
        float CalcRollingStartTime( bool is_long_intro );
        float GetRestartIntercar();
        float GetPitSpeed();
        float GetPitSide( int pit_number ); // 3.0 for normal, 4.5 for road course logic
        float CalcRollingStartLon0( bool is_long_intro, float t );
        float GetFlagOffset();
        bool DoesPacecarStartOnTrack( bool is_long_intro );
    }
}
