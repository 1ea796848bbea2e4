/*
 * The plane of a CSG polygon: the unit normal and the distance w from the origin along it, so a
 * point p lies on the plane when Dot(normal, p) == w. The plane through a, b, c faces the side
 * from which a, b, c run counter-clockwise (left-handed: Cross(b - a, c - a)). Flip turns it to
 * face the other way.
 */
using UnityEngine;

namespace MeshMakerNamespace
{
    public class CSG_Plane
    {
        public Vector3 normal;
        public float w;

        public CSG_Plane(Vector3 a, Vector3 b, Vector3 c)
        {
            normal = Vector3.Cross(b - a, c - a).normalized;
            w = Vector3.Dot(normal, a);
        }

        public void Flip()
        {
            normal = -normal;
            w = -w;
        }
    }
}
