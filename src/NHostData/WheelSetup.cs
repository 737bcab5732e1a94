/*
 * Five float settings for one wheel; GarageSetup holds one per corner.
 */
namespace NHostData
{ 
    public struct WheelSetup
    {
        public float spring;           // 11
        public float bump;             // 12
        public float rebound;          // 13
        public float camber;           // 14
        public float tire_pressure;    // 15
    }

};
