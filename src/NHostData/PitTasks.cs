namespace NHostData
{
    /// <summary>
    /// This is the public API for the sim code to tell the game its pit tasks,
    /// repairs, etc.
    /// </summary>
    public struct PitTasks
    {
        /// <summary>
        /// Tires and damage choices sit beside the fuel choice.
        /// </summary>
        public PitFuel fuel;
        public PitTires tires;
        public PitDamage damage;
        /// <summary>
        /// Wedge, pressures and tape are adjustments made during the stop.
        /// </summary>
        public float wedge;
        public float pressure_lf;
        public float pressure_rf;
        public float pressure_lr;
        public float pressure_rr;
        public float tape;
        /// <summary>
        /// Debug value for the stop time.
        /// </summary>
        public float debug_force_pit_task_duration;
    };
}
