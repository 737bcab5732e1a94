/*
 * Collects debug triangles and spheres coloured by ARGB ints; Clear empties them.
 */
using CalmeNo;

namespace NHostData
{
    public interface IDiagnosticGFXProvider
    {
        void AddTriangle( int argb_color, Point3D a, Point3D b, Point3D c );
        void AddSphere( int argb_color, Point3D center, float rad );
        void Clear();
    }
}
