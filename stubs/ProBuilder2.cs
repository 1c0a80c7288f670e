// Stand-in for the ProBuilder mesh library (ProBuilder2.Common, ProBuilder2.MeshOperations), which cannot
// be had here: the shapes that src/ makes, with real geometry, and the members it calls. There is no
// renderer, so uploading the mesh draws nothing; vertices, faces and colors keep what they are given.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ProBuilder2.Common
{
    public enum Axis
    {
        Up,
    }

    public enum RefreshMask
    {
        All,
    }

    public static class pb_Constant
    {
        public static readonly Material DefaultMaterial = new Material();
    }

    public class pb_Face
    {
        public int[] distinctIndices;
        public Material material;
    }

    /// <summary>
    /// The indices of the vertices that stand at one place.
    /// </summary>
    public class pb_IntArray
    {
        public int[] array;
    }

    public class pb_Object : MonoBehaviour
    {
        public Vector3[] vertices;
        public pb_Face[] faces;
        public Color[] colors;
        public pb_IntArray[] sharedIndices;

        public void SetColors(Color[] newColors)
        {
            colors = newColors;
        }

        public void SetFaceColor(pb_Face face, Color color)
        {
            foreach (int index in face.distinctIndices)
            {
                colors[index] = color;
            }
        }

        // No renderer here: these have no mesh to upload.
        public void ToMesh()
        {
        }

        public void Refresh(RefreshMask mask)
        {
        }

        public void RefreshColors()
        {
        }
    }

    public static class pb_ShapeGenerator
    {
        /// <summary>
        /// A grid of (cuts + 1) x (cuts + 1) quads on X and Z, centred on the new object's origin. Only
        /// Axis.Up is made, and smooth changes nothing, as there are no normals.
        /// </summary>
        public static pb_Object PlaneGenerator(float width, float height, int widthCuts, int heightCuts, Axis axis, bool smooth)
        {
            var corners = new List<Vector3>();
            float X(int i) => i * width / (widthCuts + 1) - width / 2f;
            float Z(int j) => j * height / (heightCuts + 1) - height / 2f;
            for (int i = 0; i <= widthCuts; i++)
            {
                for (int j = 0; j <= heightCuts; j++)
                {
                    corners.AddRange(new[] { new Vector3(X(i), 0f, Z(j)), new Vector3(X(i + 1), 0f, Z(j)), new Vector3(X(i), 0f, Z(j + 1)), new Vector3(X(i + 1), 0f, Z(j + 1)) });
                }
            }
            return Build("Plane", corners);
        }

        /// <summary>
        /// Six quads of four vertices each, centred: each face holds the corners at -half or +half on one axis.
        /// </summary>
        public static pb_Object CubeGenerator(Vector3 size)
        {
            var corners = new List<Vector3>();
            for (int axis = 0; axis < 3; axis++)
            {
                for (int side = -1; side <= 1; side += 2)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        var corner = new float[3];
                        corner[axis] = side;
                        corner[(axis + 1) % 3] = k % 2 * 2 - 1;
                        corner[(axis + 2) % 3] = k / 2 * 2 - 1;
                        corners.Add(new Vector3(corner[0] * size.x / 2f, corner[1] * size.y / 2f, corner[2] * size.z / 2f));
                    }
                }
            }
            return Build("Cube", corners);
        }

        private static pb_Object Build(string name, List<Vector3> corners)
        {
            pb_Object pb = new GameObject(name).AddComponent<pb_Object>();
            pb.vertices = corners.ToArray();
            pb.colors = Enumerable.Repeat(Color.white, corners.Count).ToArray();
            pb.faces = Enumerable.Range(0, corners.Count / 4).Select(f => new pb_Face { distinctIndices = new[] { 4 * f, 4 * f + 1, 4 * f + 2, 4 * f + 3 } }).ToArray();
            pb.sharedIndices = Enumerable.Range(0, corners.Count).GroupBy(i => corners[i]).Select(g => new pb_IntArray { array = g.ToArray() }).ToArray();
            return pb;
        }
    }
}

namespace ProBuilder2.MeshOperations
{
    using ProBuilder2.Common;

    public static class pb_FaceOperations
    {
        /// <summary>
        /// Keeps the material on each face; nothing draws it here.
        /// </summary>
        public static void SetFaceMaterial(this pb_Object pb, pb_Face[] faces, Material material)
        {
            foreach (pb_Face face in faces)
            {
                face.material = material;
            }
        }
    }
}
