namespace CalmeNo
{
    /// <summary>
    /// A rotation quaternion as the physics library lays it out: x, y, z, w, 32-bit floats.
    /// </summary>
    public struct Quat
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quat(UnityEngine.Quaternion q)
        {
            x = q.x;
            y = q.y;
            z = q.z;
            w = q.w;
        }

        public UnityEngine.Quaternion Convert()
        {
            return new UnityEngine.Quaternion(x, y, z, w);
        }
    }
}
