/*
 * Builds a flat quad of width by height in Start and, while billboarding is set, turns the object
 * every Update to the main camera's rotation. The object needs a MeshFilter, and width and height
 * are read only once, in Start.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    public float width = 1.0f;
    public float height = 1.0f;

    public bool billboarding = true;

    public Billboard() : base()
    {
    }

    void Start()
    {
        MeshFilter mesh_filter = GetComponent<MeshFilter>();

        Mesh mesh = new Mesh();
        mesh_filter.mesh = mesh;

        // Corners are centered on the origin, so width 2 and height 1 span x -1 to 1 and y -0.5 to
        // 0.5.
        Vector3[] vertices = new Vector3[4];
        vertices[0] = new Vector3(-width / 2, -height / 2, 0);
        vertices[1] = new Vector3(width / 2, -height / 2, 0);
        vertices[2] = new Vector3(-width / 2, height / 2, 0);
        vertices[3] = new Vector3(width / 2, height / 2, 0);

        mesh.vertices = vertices;

        int[] tri = new int[6];

        tri[0] = 0;
        tri[1] = 2;
        tri[2] = 1;

        tri[3] = 2;
        tri[4] = 3;
        tri[5] = 1;

        mesh.triangles = tri;

        Vector3[] normals = new Vector3[4];

        normals[0] = Vector3.back;
        normals[1] = Vector3.back;
        normals[2] = Vector3.back;
        normals[3] = Vector3.back;

        mesh.normals = normals;

        Vector2[] uv = new Vector2[4];

        uv[0] = new Vector2(0, 0);
        uv[1] = new Vector2(1, 0);
        uv[2] = new Vector2(0, 1);
        uv[3] = new Vector2(1, 1);

        mesh.uv = uv;

        mesh.Optimize();

    }

    void Update()
    {
        // Matching the camera's forward and up gives the object the camera's rotation, so the quad
        // stays parallel to the view plane.
        if (billboarding)
            transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward, Camera.main.transform.rotation * Vector3.up);
    }

}
