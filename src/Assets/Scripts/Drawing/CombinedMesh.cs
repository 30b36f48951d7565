/*
 * Merges every line of a drawing into one mesh and one material, with each vertex coloured by its
 * line's colour. Get keeps a static cache keyed by drawing type and last-modified time. A drawing
 * with a timestamp that matches a cached entry whose mesh still exists gets a copy of the cached
 * mesh and skips rebuilding. Otherwise the mesh is built from the lines and, when a timestamp is
 * present, a separate copy is stored in the cache. Both constructors keep the original vertices
 * and size a spare vertex buffer to match.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombinedMesh : DrawingMesh {

    /// <summary>
    /// Two drawings of the same type saved at the same moment share one cache entry.
    /// </summary>
    struct DrawingKey {
        public DrawingType drawingType;
        public System.DateTime lastModified;
    }

    static readonly Dictionary<DrawingKey, CombinedMesh> _cache = new Dictionary<DrawingKey, CombinedMesh>();

    public static CombinedMesh Get (Drawing drawing, Shader lineShader, List<Line> lines) {
        var key = new DrawingKey {
            drawingType = drawing.drawingType,
            lastModified = drawing.lastModified.GetValueOrDefault()
        };
        CombinedMesh cachedMesh;
        CombinedMesh newMesh;
        // Drawings with no timestamp are never looked up or cached; the mesh check also skips an
        // entry whose mesh has been destroyed.
        if (drawing.lastModified != null && _cache.TryGetValue(key, out cachedMesh) && cachedMesh.mesh) {
            return new CombinedMesh(lineShader, cachedMesh, drawing);
        } else {
            newMesh = new CombinedMesh(lineShader, lines, drawing.transform);
            if (drawing.lastModified != null) {
                // A separate copy goes into the cache, so later changes to the returned mesh, such
                // as MakeEvil recolouring, do not reach the cached one.
                _cache[key] = new CombinedMesh(lineShader, newMesh, drawing);
            }
            return newMesh;
        }
    }

    private CombinedMesh (Shader lineShader, CombinedMesh combinedMesh, Drawing drawing) {
        var sourceMesh = combinedMesh.mesh;
        material = new Material(lineShader); ;
        material.color = Color.white;
        // The cached mesh is instantiated rather than shared, so each drawing can change its own
        // vertices and colours.
        mesh = Object.Instantiate(sourceMesh);
        distortion = drawing.lines[0].distortion;
        _parentTransform = drawing.transform;
        _parentDrawing = drawing;
        originalVertices = mesh.vertices;
        newVertices = new Vector3[originalVertices.Length];
        complete = true;
    }

    private CombinedMesh (Shader lineShader, List<Line> lines, Transform transform) {
        // At least one line is needed, since the distortion is taken from the first line.
        var firstLine = lines[0];
        material = new Material(lineShader); ;
        material.color = Color.white;
        distortion = firstLine.distortion;
        _parentTransform = transform;
        Drawing drawing = transform.GetComponent<Drawing>();
        _parentDrawing = drawing;
        mesh = new Mesh();
        Line l;
        int totalVerts = 0;
        int totalTriPoints = 0;
        // First pass sums vertex and triangle-index counts so each array is allocated once at full
        // size.
        for (int i = 0; i < lines.Count; i++) {
            l = lines[i];
            totalVerts += l.mesh.vertices.Length;
            totalTriPoints += l.mesh.triangles.Length;
        }
        Vector3[] verts = new Vector3[totalVerts];
        Color32[] colors = new Color32[totalVerts];
        int[] triPoints = new int[totalTriPoints];
        int vertIndex = 0;
        int triIndex = 0;
        int currentMax = 0;
        for (int i = 0; i < lines.Count; i++) {
            l = lines[i];
            for (int j = 0; j < l.mesh.vertices.Length; j++) {
                verts[vertIndex] = l.mesh.vertices[j];
                colors[vertIndex] = l.material.color;
                vertIndex++;
            }
            for (int j = 0; j < l.mesh.triangles.Length; j++) {
                // Each line's triangle indices are shifted by the number of vertices copied before
                // it. Example: if line A has 4 vertices, line B's index 0 becomes 4.
                triPoints[triIndex] = l.mesh.triangles[j] + currentMax;
                triIndex++;
            }
            currentMax = vertIndex;
        }
        mesh.vertices = verts;
        mesh.triangles = triPoints;
        mesh.colors32 = colors;
        mesh.Optimize();
        mesh.RecalculateBounds();
        originalVertices = mesh.vertices;
        newVertices = new Vector3[originalVertices.Length];
        complete = true;
    }

    public override void MakeEvil () {
        var colors = mesh.colors32;
        for (int i = 0; i < colors.Length; i++) {
            // Each vertex colour is blended halfway toward purple; calling this again blends it
            // further.
            colors[i] = Color.Lerp(colors[i], EpicColors.Purple, 0.5f);
        }
        mesh.colors32 = colors;
        evil = true;
    }
}
