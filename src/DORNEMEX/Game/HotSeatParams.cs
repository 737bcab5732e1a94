/*
 * Holds an event schedule and a hot seat list for each of three leagues, six references in all.
 */
namespace DORNEMEX.Game
{
    public struct HotSeatParams
    {
        public IEventList truckHotSeatSchedule;
        public IHotSeatList truckHotSeatList;
        public IEventList xfinityHotSeatSchedule;
        public IHotSeatList xfinityHotSeatList;
        public IEventList cupHotSeatSchedule;
        public IHotSeatList cupHotSeatList;
    }
}
