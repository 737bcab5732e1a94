/*
 * Pit stall lookup: the stall count, each stall's 2D loc and or, a car's stall, and its pit Frame.
 */
using CalmeNo;

namespace NHostData
{
    public interface IPitStallProvider
    {
        int GetStallCount();
        void GetStallLocOr( out Point2D loc , out Point2D or , int stall_idx );
        int GetStallForCar( int car_num );
        void GetPitFrameForCar( out Frame dst , int car_num );
    }
}
