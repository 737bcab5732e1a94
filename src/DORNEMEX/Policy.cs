namespace DORNEMEX
{
    /// <summary>
    /// Provides a set of methods which can be used in pure data situations (i.e. ScriptableObject) to get the global
    /// policy values.
    /// </summary>
    public static class Policy
    {
        /// <summary>
        /// Every flag here is a constant, so only IsReleaseBuild and IsSteamBuild are ever true.
        /// Changing one affects every caller.
        /// </summary>
        public static bool IsE3Build()
        {
            return false;
        }

        public static bool IsMarketingBuild()
        {
            return false;
        }

        public static bool IsDebugBuild()
        {
            return false;
        }

        public static bool IsReleaseBuild()
        {
            return true;
        }
        public static bool IsEUBuild()
        {
            return false;
        }

        public static bool IsSteamBuild()
        {
            return true;
        }
    }
} // namespace DORNEMEX
