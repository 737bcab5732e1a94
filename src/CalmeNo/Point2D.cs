namespace CalmeNo
{
    /// <summary>
    /// A 2D point or vector as the physics library lays it out: x then y, 32-bit floats.
    /// </summary>
    public struct Point2D
    {
        public float x;
        public float y;

        public Point2D(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// a + d * s.
        /// </summary>
        public static Point2D AddScaled(Point2D a, Point2D d, float s)
        {
            return new Point2D(a.x + d.x * s, a.y + d.y * s);
        }
    }
}
