/*
 * Per-car pit notices: a stop start with its type and time, pit lane entry and exit, and nearing a
 * stall.
 */
using CalmeNo;

namespace NHostData
{
    public interface IPitPhobProvider
    {
        void Start( int car_idx , PhysType.PitStopType type , float pit_time );
        void EnterPitLane( int car_idx );
        void LeavePitLane( int car_idx );
        void NearStall( int car_idx );
    }
}
