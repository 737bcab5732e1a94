/*
 * Small static helpers: a generic swap through ref parameters, predicates that return a constant,
 * a path separator check, and 2D point math on CalmeNo.Point2D for turning a direction and for
 * squared distance.
 */
using UnityEngine;


namespace DORNEMEX
{
    public static class Util
    {
        // Defeat Unity's 'unused variable' warning
        public static void Ignore<T>(T foo)
        {
        }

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
            // True where the platform's directory separator is a backslash, as on Windows.
            return System.IO.Path.DirectorySeparatorChar == '\\';
        }

        /// <summary>
        /// Turns a ground-plane direction 90 degrees to the right: (0,1) becomes (1,0).
        /// </summary>
        public static CalmeNo.Point2D TurnRight(CalmeNo.Point2D d)
        {
            return new CalmeNo.Point2D(d.y, -d.x);
        }

        public static float DistanceBetweenSqr(CalmeNo.Point2D a, CalmeNo.Point2D b)
        {
            float dx = a.x - b.x, dy = a.y - b.y;
            // Returns the squared distance without a square root, so compare it with a squared
            // threshold. For example, (0,0) to (3,4) gives 25.
            return dx * dx + dy * dy;
        }
    }
}//end of namespace DORNEMEX
