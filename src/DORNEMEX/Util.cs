using UnityEngine;


namespace DORNEMEX
{
    public static class Util
    {
        // Defeat Unity's 'unused variable' warning
        public static void Ignore<T>(T foo)
        {
        }

        /// <summary>
        /// Exchanges the two referenced variables through a temporary: a = 1, b = 2 ends as a = 2,
        /// b = 1.
        /// </summary>
        public static void Swap<T>(ref T a, ref T b)
        {
            T temp = a;
            a = b;
            b = temp;
        }

        public static bool AlwaysFalse()
        {
            return false;
        }

        public static bool AlwaysTrue()
        {
            return true;
        }

        public static bool ThisPlatformDoesNotLikeForwardSlashesInPathsForFileLib()
        {
            return true;
        }
    }
}//end of namespace DORNEMEX
