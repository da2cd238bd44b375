/*
 * Builds a mesh with one textured quad per character of text, taking each glyph from a font
 * texture laid out as a 16 by 16 grid. OnValidate runs when values change in the editor. It copies
 * the material, assigns the font texture, takes tileSize from the texture width and rebuilds the
 * mesh. GenerateShape places the quads along x at spacing intervals, and getUVFromCharIndex maps
 * each character code to its grid cell, counting grid rows from the top.
 */
using UnityEngine;

[ExecuteAlways]
public class PixelTextRenderer : MonoBehaviour
{
    public string text;
    public Material material;
    public Texture2D fontTexture;

    /// <summary>
    /// OnValidate overwrites this with width / 16, so any value set in the inspector is replaced.
    /// </summary>
    public int tileSize;

    /// <summary>
    /// Each quad is one unit wide, so a spacing below 1 overlaps neighbours; at 0.5 each quad
    /// covers half of the next.
    /// </summary>
    public float spacing = 0.5f;

    private MeshFilter meshFilter;
    private MeshRenderer meshRend;
    private Material customMaterial;
    private Mesh generatedMesh;
    void Awake()
    {
        meshFilter = GetComponent<MeshFilter>();
        meshRend = GetComponent<MeshRenderer>();
    }

    private void OnValidate()
    {
        if (meshFilter == null)
        {
            meshFilter = GetComponent<MeshFilter>();
        }

        if (meshRend == null)
        {
            meshRend = GetComponent<MeshRenderer>();
        }

        //set texture
        if (customMaterial != null)
        {
            // The previous copy is destroyed before a new one is made, so repeated validation does
            // not pile up materials.
            DestroyImmediate(customMaterial);
        }
        Material mat = new Material(material);
        customMaterial = mat;
        mat.mainTexture = fontTexture;
        mat.name = "custom material";
        meshRend.material = mat;

        tileSize = (fontTexture.width / 16);

        GenerateShape(text.Length);
    }

    private void GenerateShape(int numberOfSquares)
    {
        Vector3[] vertices = new Vector3[4 * numberOfSquares];
        Vector2[] uvs = new Vector2[4 * numberOfSquares];
        int[] triangles = new int[6 * numberOfSquares];

        for (int i = 0; i < numberOfSquares; i++)
        {
            // Quad i spans x from i*spacing to i*spacing+1 and y from 0 to 1; for example, i 2 at
            // spacing 0.5 covers x 1 to 2.
            vertices[(i * 4) + 0] = new Vector3((i * spacing), 0);
            vertices[(i * 4) + 1] = new Vector3((i * spacing), 1);
            vertices[(i * 4) + 2] = new Vector3((i * spacing) + 1, 1);
            vertices[(i * 4) + 3] = new Vector3((i * spacing) + 1, 0);

            Vector2 uv00 = getUVFromCharIndex(text[i]);
            Vector2 uvSize = fontTexture.texelSize * tileSize;
            uvs[(i * 4) + 0] = uv00;
            uvs[(i * 4) + 1] = uv00 + new Vector2(0, uvSize.y);
            uvs[(i * 4) + 2] = uv00 + uvSize;
            uvs[(i * 4) + 3] = uv00 + new Vector2(uvSize.x, 0);

            // Each quad is drawn as two triangles, 0-1-2 and 0-2-3.
            triangles[(i * 6) + 0] = (i * 4) + 0;
            triangles[(i * 6) + 1] = (i * 4) + 1;
            triangles[(i * 6) + 2] = (i * 4) + 2;
            triangles[(i * 6) + 3] = (i * 4) + 0;
            triangles[(i * 6) + 4] = (i * 4) + 2;
            triangles[(i * 6) + 5] = (i * 4) + 3;
        }

        // The mesh is cleared and reused, so each rebuild does not leave a new Mesh behind.
        if (generatedMesh == null)
        {
            generatedMesh = new Mesh();
        }
        else
        {
            generatedMesh.Clear();
        }
        Mesh mesh = generatedMesh;
        mesh.vertices = vertices;
        mesh.uv = uvs;
        mesh.triangles = triangles;
        meshFilter.mesh = mesh;
    }

    Vector2 getUVFromCharIndex(char ch)
    {
        // Despite its name, this is the grid column (code mod 16), and the grid row is flipped
        // because UV y counts from the bottom. Example: code 65 gives column 1 and flipped row 11;
        // on a 128-pixel texture with tileSize 8, the UV origin is (8/128, 88/128).
        int row = ch % 16;
        int col = 15 - (ch / 16);
        row *= tileSize;
        col *= tileSize;

        float xCoordinateNormalized = (float)row / (float)fontTexture.width;
        float yCoordinateNormalized = (float)col / (float)fontTexture.height;

        Vector2 vec = new Vector2(xCoordinateNormalized, yCoordinateNormalized);
        return vec;
    }
}
