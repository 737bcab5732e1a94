namespace CalmeNo
{
    /// <summary>
    /// Position and orientation as rotation plus translation.
    /// </summary>
    public struct Frame
    {
        public Matrix rot;      // rotation matrix, column major
        public Point3D origin;  // translation vector
    };
}
