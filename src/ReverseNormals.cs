/*
 * Turns the attached mesh inside out at start. It negates every normal and reverses each
 * triangle's winding, so the faces render from the inside.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class ReverseNormals : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        MeshFilter filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
        if (filter != null)
        {
            Mesh mesh = filter.mesh;
            Vector3[] normals = mesh.normals;

            for (int i = 0; i < normals.Length; i++)
                normals[i] = -normals[i];
            // The normals array is a copy, so the changes apply only once it is assigned back.
            mesh.normals = normals;

            for (int m = 0; m < mesh.subMeshCount; m++)
            {
                int[] triangles = mesh.GetTriangles(m);
                for (int i = 0; i < triangles.Length; i += 3)
                {
                    // Swapping the first two indices of each triangle flips its winding order. For
                    // example, (0,1,2) becomes (1,0,2).
                    int temp = triangles[i + 0];
                    triangles[i + 0] = triangles[i + 1];
                    triangles[i + 1] = temp;
                }
                // This is done for each submesh, because each keeps its own triangle list.
                mesh.SetTriangles(triangles, m);
            }
        }
    }
}
