/*
 * Four float settings for one axle; GarageSetup holds a front copy and a rear copy.
 */
namespace NHostData
{
    public struct AxleSetup
    {
        public float swaybar;          // 0
        public float toe;              // 1
        public float height;           // 2
        public float spoiler;          // 3

    };
}
