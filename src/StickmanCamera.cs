using UnityEngine;

public class StickmanCamera : MonoBehaviour {
	public RenderTexture	texture;
	public bool			rasterizeTrigger = false;

	// Update is called once per frame
	void Update () {
		// One-shot trigger set from the Inspector. It is cleared before Rasterize so the capture
		// runs once per set.
		if (rasterizeTrigger) {
			rasterizeTrigger = false;
			Rasterize();
		}
	}

	/// <summary>
	/// Stores the rendertexture as a PNG to local storage
	/// </summary>
	private void Rasterize() {
		// ReadPixels reads from RenderTexture.active, so it must be set before the read and reset
		// to null after it.
		RenderTexture.active = texture;
		Vector2 textureSize	 = new Vector2(texture.width, texture.height);
		// Note that format, mipChain and linear should be exactly the same as renderingCamera's texture settings
		// or the color space of saved .png file will be incorrect
		Texture2D tex			= new Texture2D((int)textureSize.x, (int)textureSize.y, TextureFormat.ARGB32, false);
		tex.ReadPixels(new Rect(0, 0, textureSize.x, textureSize.y), 0, 0);
		RenderTexture.active	= null;

		byte[] bytes	= tex.EncodeToPNG();
		Debug.Log(Application.persistentDataPath);
		// The same file name is used every time, so each capture overwrites the last.
		System.IO.File.WriteAllBytes(Application.persistentDataPath + "/stickmantest.png", bytes);
	}
}
