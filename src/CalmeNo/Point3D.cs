namespace CalmeNo
{
    /// <summary>
    /// A 3D point or vector as the physics library lays it out: x, y, z, 32-bit floats, in the
    /// same axes and units as the engine's Vector3.
    /// </summary>
    public struct Point3D
    {
        public float x;
        public float y;
        public float z;

        public Point3D(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Point3D(UnityEngine.Vector3 v) : this(v.x, v.y, v.z)
        {
        }

        public UnityEngine.Vector3 Convert()
        {
            return new UnityEngine.Vector3(x, y, z);
        }
    }
}
