/*
 * Three Point3D fields, one per axis, make up a 3x3 matrix.
 */
namespace CalmeNo
{
    public struct Matrix
    {
        public Point3D basis_x;
        public Point3D basis_y;
        public Point3D basis_z;
    }
}
