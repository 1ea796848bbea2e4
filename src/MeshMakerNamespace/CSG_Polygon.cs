/*
 * Plain data for constructive solid geometry: a polygon is a vertex list plus the plane through
 * its first three positions, and each vertex carries a position, normal, uv, colour and texture
 * id. Flipping a polygon reverses its vertex order and flips its plane, so the face points the
 * other way.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MeshMakerNamespace
{
    internal class CSG_Polygon
    {
        public List<CSG_Vertex> vertices;
        public CSG_Plane plane;
        public CSG_Polygon(List<CSG_Vertex> list)
        {
            vertices = list;
            // Needs at least three vertices or the indexing throws; the plane comes from the first
            // three alone, so later vertices do not affect it.
            plane = new CSG_Plane(list[0].position, list[1].position, list[2].position);
        }

        public void Flip()
        {
            vertices.Reverse();
            for (var i = 0; i < vertices.Count; i++)
            {
                var vertex = vertices[i];
                vertex.Flip();
                vertices[i] = vertex;
            }
            plane.Flip();
        }

        public override string ToString()
        {
            return "N: " + plane.normal;
        }
    }
    internal struct CSG_Vertex
    {
        public Vector3 position;
        public Color color;
        public Vector3 normal;
        public Vector2 uv;
        public int textureId;
        public CSG_Vertex(Vector3 position, Vector3 normal, Vector2 uv, Color color, int texId)
        {
            this.position = position;
            this.normal = normal;
            this.uv = uv;
            this.color = color;
            textureId = texId;
        }

        public void Flip()
        {
            normal *= -1;
        }

        /// <summary>
        /// Position, normal and uv are blended by t, but colour is always the plain average and
        /// textureId comes from a; at t = 0.25 the position is a quarter of the way to b while the
        /// colours mix evenly.
        /// </summary>
        public static CSG_Vertex Interpolate(CSG_Vertex a, CSG_Vertex b, float t)
        {
            return new CSG_Vertex()
            {
                position = Vector3.Lerp(a.position, b.position, t),
                normal = Vector3.Lerp(a.normal, b.normal, t),
                uv = Vector2.Lerp(a.uv, b.uv, t),
                color = (a.color + b.color) / 2f,
                textureId = a.textureId
            };
        }
    }
    
}
