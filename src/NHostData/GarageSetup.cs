/*
 * A complete car setup: nested AxleSetup and WheelSetup structs plus flat float fields.
 * ICarDataProvider.GetSetupByCarNumber fills it through an out parameter.
 */
namespace NHostData
{
    public struct GarageSetup
    {
        /// <summary>
        /// The nested structs are value types, so copying a GarageSetup copies every axle and wheel
        /// value along with it.
        /// </summary>
        public AxleSetup front;
        public AxleSetup rear;
        public WheelSetup wheel_lf;
        public WheelSetup wheel_rf;
        public WheelSetup wheel_lr;
        public WheelSetup wheel_rr;
        public float wheel_lock;       // 19
        public float brake_bias;       // 20
        /// <summary>
        /// The gear ratios are seven separate fields rather than an array, so code touching them
        /// must name each one.
        /// </summary>
        public float gearbox_0;        // 21
        public float gearbox_1;        // 22
        public float gearbox_2;        // 23
        public float gearbox_3;        // 24
        public float gearbox_4;        // 25
        public float gearbox_5;        // 26
        public float gearbox_6;        // 27
        public float rear_end_ratio;   // 28
        public float wedge;            // 29
        public float left_weight;      // 30
        public float nose_weight;      // 31
        public float fuel_level;       // 32
        public float trim;             // 33
        public float trackbar_l;       // 34
        public float trackbar_r;       // 35
        public float tilt;             // 36
        /// <summary>
        /// The two reserved floats hold no named setting but still take part in every copy and in
        /// the numbered sequence.
        /// </summary>
        public float reserved0;        // 37
        public float reserved1;        // 38
        public float qualify_time;	   // 39
     
    }
}
