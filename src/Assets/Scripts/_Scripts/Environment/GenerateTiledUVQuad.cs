/*
 * Rewrites the four UVs of a quad mesh so the texture tiles once per scaleMod units of local x and
 * y scale, optionally shifted by local position so that adjacent quads line up. It runs once at
 * Start, and again whenever reCalcQuadTexture is called, but only when the scale, scaleMod or
 * offset flag differ from the cached values. At unit scale it restores the plain primitive quad
 * mesh.
 */
using UnityEngine;

public class GenerateTiledUVQuad : MonoBehaviour  {

    /// <summary>
    /// World units covered by one texture repeat; the default of 12 means a quad scaled 24 wide
    /// tiles twice.
    /// </summary>
    public float scaleMod = 12.0f;
    public bool offsetByLocalPosition = true;

    private Vector3 _currentScale = new Vector3();
    private float _currentScaleMod = 0;
    private bool _lastOffset = false;
    
	void Start() {
		_currentScale = transform.localScale;
		_lastOffset = offsetByLocalPosition;
		// Start caches the scale first, so this call gets past the change check only through its
		// scaleMod or offset comparisons.
		reCalcQuadTexture();
	}
	
    public void reCalcQuadTexture() {
        if (_currentScale != transform.localScale || (scaleMod != _currentScaleMod) || _lastOffset != offsetByLocalPosition)
        {
            _currentScale = transform.localScale;
			_lastOffset = offsetByLocalPosition;

            if (_currentScale == Vector3.one) {
                GameObject temp = GameObject.CreatePrimitive(PrimitiveType.Quad);
                DestroyImmediate(GetComponent <MeshFilter>());
                gameObject.AddComponent<MeshFilter>();
                GetComponent<MeshFilter>().sharedMesh = temp.GetComponent<MeshFilter>().sharedMesh;
                DestroyImmediate(temp);
            }
            else {
                float convertedScaleX = _currentScale.x / scaleMod;
                // For a quad the second tile axis comes from y scale, although the variable is
                // named Z.
                float convertedScaleZ = _currentScale.y / scaleMod;
                Vector3 local = transform.localPosition;
				
                Vector2 offsetXZ = Vector2.zero;
                if (offsetByLocalPosition) {
                    // Centres the tiling and subtracts the local position; for local x 12, scale x
                    // 24 and scaleMod 12 this gives -1 - 1 - 0.5 = -2.5 in U.
                    offsetXZ = new Vector2(-local.x / scaleMod - convertedScaleX/2, -local.y / scaleMod - convertedScaleZ/2) - new Vector2(0.5f, 0.5f);
                }
                Mesh mesh = GetComponent<MeshFilter>().mesh;
                Vector2[] uvMap = mesh.uv;
                // Quad vertices 2, 0, 1 and 3 are bottom-left, bottom-right, top-left and
                // top-right in this layout.
                uvMap[1] = new Vector2(0, convertedScaleZ) + offsetXZ;
                uvMap[3] = new Vector2(convertedScaleX, convertedScaleZ) + offsetXZ;
                uvMap[2] = new Vector2(0, 0) + offsetXZ;
                uvMap[0] = new Vector2(convertedScaleX, 0) + offsetXZ;
                mesh.uv = uvMap;
                mesh.name = "Quad Instance";

                Renderer rend = GetComponent<Renderer>();
                // Repeat wrap lets UVs outside 0 to 1 tile. It is set on the shared texture.
                if(rend.sharedMaterial.mainTexture.wrapMode!=TextureWrapMode.Repeat)
                    rend.sharedMaterial.mainTexture.wrapMode=TextureWrapMode.Repeat;
            }
        }
    }
}
