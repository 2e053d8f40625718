/*
 * Builds a sphere mesh for this object's MeshFilter: a flat (n+1)×(m+1) grid over width×height
 * gets UVs from 0 to 1 and two triangles per cell, then every vertex is wrapped onto a sphere of
 * radius R, with columns becoming longitude and rows latitude.
 */
using UnityEngine;

public class CreateSphere : MonoBehaviour
{
    Mesh mesh;
    Vector3[] vertices;
    Vector2[] uv;
    int[] triangles;
    //法线
    Vector3[] normals;

    // Use this for initialization
    void Start()
    {
        mesh = new Mesh();
        int n = 50;
        int m = 100;
        float width = 8 ;
        float height = 6;
        vertices = new Vector3[(n + 1) * (m + 1)];
        uv = new Vector2[(n + 1) * (m + 1)];
        normals = new Vector3[(n + 1) * (m + 1)];
        triangles = new int[6 * n * m];
        for (int i = 0; i < vertices.Length; i++)
        {
            float X = i % (m + 1);
            float Y = i / (m + 1);
            float x = (X / m) * width;
            float y = (Y / n) * height;
            vertices[i] = new Vector3(x, y, 0);
            float tu = X / m;
            float tv = Y / n;
            uv[i] = new Vector2(tu, tv);
        }
        for (int i = 0; i < 2 * n * m; i++)
        {
            int[] vertic = new int[3];
            // Even i is the first triangle of a cell and odd i the second; i/(2*m) is the row,
            // added to skip each row's extra last-column vertex. With m=100, i=0 gives 0,1,101,
            // i=1 gives 1,102,101, and i=200 starts row 1 at 101.
            if ((i % 2) == 0)
            {
                vertic[0] = i / 2 + i / (2 * m);
                vertic[1] = vertic[0] + 1;
                vertic[2] = vertic[0] + (m + 1);
            }
            else
            {
                vertic[0] = (i + 1) / 2 + i / (2 * m);
                vertic[1] = vertic[0] + (m + 1);
                vertic[2] = vertic[1] - 1;
            }
            triangles[i * 3] = vertic[0];
            triangles[i * 3 + 1] = vertic[1];
            triangles[i * 3 + 2] = vertic[2];

        }

        int R = 100;
        for (int i = 0; i < vertices.Length; i++)
        {
            Vector3 v;
            // Longitude is x/width·2π and latitude runs from −π/2 at row 0 to +π/2 at row n, so
            // those rows collapse to z=−R and z=+R.
            v.x = R * Mathf.Cos(vertices[i].x / width * 2 * Mathf.PI) * Mathf.Cos(vertices[i].y / height * Mathf.PI - Mathf.PI / 2);
            v.y = R * Mathf.Sin(vertices[i].x / width * 2 * Mathf.PI) * Mathf.Cos(vertices[i].y / height * Mathf.PI - Mathf.PI / 2);
            v.z = R * Mathf.Sin(vertices[i].y / height * Mathf.PI - Mathf.PI / 2);
            vertices[i] = v;
            normals[i] = vertices[i];
        }

        mesh.vertices = vertices;
        mesh.normals = normals;
        mesh.uv = uv;
        mesh.triangles = triangles;
        GetComponent<MeshFilter>().mesh = mesh;
    }
}
