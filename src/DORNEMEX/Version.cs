/*
 * Derives a build timestamp from the assembly version. Build counts days and Revision counts
 * two-second steps after a fixed epoch, so Revision 1800 adds one hour.
 */
using System;
using System.Reflection;

namespace DORNEMEX {
    public static class Version {
        public static DateTime GetBuildDateTime() {
            System.Version v = Assembly.GetExecutingAssembly().GetName().Version;
            DateTime epoch = new DateTime(2000, 1, 1, 0, 0, 0);
            TimeSpan ts = new TimeSpan(v.Build, 0, 0, v.Revision*2);
            DateTime dt = epoch.Add(ts);
            return dt;
        }
    }
}
