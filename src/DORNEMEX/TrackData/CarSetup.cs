using System;
using DORNEMEX.Utility.FileIO;

namespace DORNEMEX.TrackData
{
    /// <summary>
    /// Flags enum, so setups combine, e.g. ROAD_COURSE_GAS | LOW_DOWNFORCE_PACKAGE is 0x03; new
    /// values must be powers of two.
    /// </summary>
    [Flags]
    public enum CarSetup
    {
        /// <summary>
        /// Zero means no special setup and must stay zero for flag tests to work.
        /// </summary>
        NONE                    = 0x00,
        ROAD_COURSE_GAS         = 0x01, // Road courses use a fatter exhaust (higher torque + more robust). 
        LOW_DOWNFORCE_PACKAGE   = 0x02, // Road ovals have a common setup that uses a lower downforce aero package.
    }
}
