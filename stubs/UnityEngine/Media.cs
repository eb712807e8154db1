// Stand-in for the Unity engine (UnityEngine): audio, textures, meshes, renderers and gizmos as plain data (no sound or drawing).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Plays nothing in this stub, unlike Unity, which plays the clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    public class Texture : Object
    {
    }

    public class Mesh : Object
    {
        internal MeshFilter Owner;
        Vector3[] normalList = new Vector3[0];
        List<int[]> triangleLists = new List<int[]> { new int[0] };

        public Vector3[] normals
        {
            get { return (Vector3[])normalList.Clone(); }
            set { normalList = (Vector3[])value.Clone(); }
        }

        public int subMeshCount
        {
            get { return triangleLists.Count; }
            set { triangleLists = Enumerable.Range(0, value).Select(i => i < triangleLists.Count ? triangleLists[i] : new int[0]).ToList(); }
        }

        public int[] GetTriangles(int submesh)
        {
            return (int[])triangleLists[submesh].Clone();
        }

        public void SetTriangles(int[] triangles, int submesh)
        {
            // An out-of-range submesh grows subMeshCount here, while Unity reports an error and
            // leaves the mesh unchanged.
            if (submesh >= subMeshCount)
            {
                subMeshCount = submesh + 1;
            }
            triangleLists[submesh] = (int[])triangles.Clone();
        }

        internal Mesh Copy()
        {
            return new Mesh { name = name + " Instance", normalList = normalList, triangleLists = triangleLists.ToList() };
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh
        {
            get
            {
                if (sharedMesh == null || !ReferenceEquals(sharedMesh.Owner, this))
                {
                    sharedMesh = sharedMesh == null ? new Mesh() : sharedMesh.Copy();
                    sharedMesh.Owner = this;
                }
                return sharedMesh;
            }
            set { sharedMesh = value; }
        }
    }

    public class SkinnedMeshRenderer : Component
    {
        public bool isVisible;
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }
}
