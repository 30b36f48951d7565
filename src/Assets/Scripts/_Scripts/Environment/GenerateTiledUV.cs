/*
 * Rewrites the UVs of a cube mesh so the texture tiles once per scaleMod world units, instead of
 * stretching across each face. reCalcCubeTexture only does the work when the scale, scaleMod or
 * the offset flag differ from the cached values. At unit scale it swaps back to a plain primitive
 * cube mesh. Otherwise it sets the four UVs of each of the three face pairs from the scaled size,
 * plus an optional offset taken from the local position, and sets the texture to repeat.
 */
using UnityEngine;

public class GenerateTiledUV : MonoBehaviour {

	/// <summary>
	/// World units covered by one repeat of the texture.
	/// </summary>
	public float scaleMod = 5.0f;
	/// <summary>
	/// When set, UVs shift by local position so that neighbouring scaled cubes line up their
	/// texture seams.
	/// </summary>
	public bool offsetByLocalPosition = true;
	
    private Vector3 _currentScale = new Vector3();
	private float _currentScaleMod = 0;
	private bool _lastOffset = false;

	void Start() {
		_currentScale = transform.localScale;
		_lastOffset = offsetByLocalPosition;
	}
	
	public void reCalcCubeTexture() {
		if (_currentScale != transform.localScale || (scaleMod != _currentScaleMod) || _lastOffset != offsetByLocalPosition)
		{
			_currentScale = transform.localScale;
			_lastOffset = offsetByLocalPosition;
			
			if (_currentScale == Vector3.one) {
				// Creates a temporary primitive only to borrow its built-in cube mesh. The
				// temporary object is destroyed right after.
				GameObject temp = GameObject.CreatePrimitive(PrimitiveType.Cube);
				DestroyImmediate(GetComponent <MeshFilter>());
				gameObject.AddComponent<MeshFilter>();
				GetComponent<MeshFilter>().sharedMesh = temp.GetComponent<MeshFilter>().sharedMesh;
				DestroyImmediate(temp);
			} else {
				// Tile counts per axis; for example, scale x 10 with scaleMod 5 gives a U range of
				// 0 to 2, so the texture repeats twice.
				float convertedScaleX = _currentScale.x / scaleMod;
				float convertedScaleZ = _currentScale.z / scaleMod;
				float convertedScaleY = _currentScale.y / scaleMod;
				
				Vector3 local = transform.localPosition;
				
				Vector2 offsetXZ = Vector2.zero;
				Vector2 offsetYZ = Vector2.zero;
				Vector2 offsetXY = Vector2.zero;
				
				if (offsetByLocalPosition) {
					// The offset centres the tiling on the object and moves it back by its
					// position; for local x 10, scale x 10 and scaleMod 5 this gives -2 - 1 - 0.5
					// = -3.5.
					offsetXZ = new Vector2(-local.z / scaleMod - convertedScaleZ / 2  , -local.y / scaleMod - convertedScaleY / 2) - new Vector2(0.5f, 0.5f);
					offsetYZ = new Vector2(-local.x / scaleMod - convertedScaleX / 2, -local.z / scaleMod - convertedScaleZ / 2) - new Vector2(0.5f, 0.5f);
					offsetXY = new Vector2(-local.x / scaleMod - convertedScaleX / 2, -local.y / scaleMod - convertedScaleY / 2) - new Vector2(0.5f, 0.5f);
				}
		
				// Reading MeshFilter.mesh gives this object its own mesh instance, so editing it
				// leaves the shared cube mesh unchanged.
				Mesh mesh = GetComponent<MeshFilter>().mesh;
				Vector2[] uvMap = mesh.uv;
		
				// Indices 0 to 3 and 6, 7, 10 and 11 form the faces tiled by x and y.
				uvMap[2] = new Vector2(0, convertedScaleY) + offsetXY;
				uvMap[3] = new Vector2(convertedScaleX, convertedScaleY) + offsetXY;
				uvMap[0] = new Vector2(0, 0) + offsetXY;
				uvMap[1] = new Vector2(convertedScaleX, 0) + offsetXY;
			
				uvMap[6] = new Vector2(0, convertedScaleY) + offsetXY;
				uvMap[7] = new Vector2(convertedScaleX, convertedScaleY) + offsetXY;
				uvMap[10] = new Vector2(0, 0) + offsetXY;
				uvMap[11] = new Vector2(convertedScaleX, 0) + offsetXY;
				
				// The faces at 16 to 23 use offsetXZ, which takes U from z and V from y.
				uvMap[19] = new Vector2(0, convertedScaleY) + offsetXZ;
				uvMap[17] = new Vector2(convertedScaleZ, convertedScaleY) + offsetXZ;
				uvMap[16] = new Vector2(0, 0) + offsetXZ;
				uvMap[18] = new Vector2(convertedScaleZ, 0) + offsetXZ;
				
				uvMap[23] = new Vector2(0, convertedScaleY) + offsetXZ;
				uvMap[21] = new Vector2(convertedScaleZ, convertedScaleY) + offsetXZ;
				uvMap[20] = new Vector2(0, 0) + offsetXZ;
				uvMap[22] = new Vector2(convertedScaleZ, 0) + offsetXZ;
				
				
				// Indices 4, 5, 8, 9 and 12 to 15 form the faces tiled by x and z.
				uvMap[4] = new Vector2(0, convertedScaleZ) + offsetYZ;
				uvMap[5] = new Vector2(convertedScaleX, convertedScaleZ) + offsetYZ;
				uvMap[8] = new Vector2(0, 0) + offsetYZ;
				uvMap[9] = new Vector2(convertedScaleX, 0) + offsetYZ;
				
				uvMap[15] = new Vector2(0, convertedScaleZ) + offsetYZ;
				uvMap[13] = new Vector2(convertedScaleX, convertedScaleZ) + offsetYZ;
				uvMap[12] = new Vector2(0, 0) + offsetYZ;
				uvMap[14] = new Vector2(convertedScaleX, 0) + offsetYZ;
				
				mesh.uv = uvMap;
				mesh.name = "Cube Instance";
				
				Renderer rend = GetComponent<Renderer>();
				// Repeat wrap is needed for UVs above 1 to tile. This changes the texture itself,
				// so every material that uses it is affected.
				if(rend.sharedMaterial.mainTexture.wrapMode!=TextureWrapMode.Repeat)
					rend.sharedMaterial.mainTexture.wrapMode=TextureWrapMode.Repeat;
			}
		}
	}
}
