using UnityEngine;

/// <summary>
/// Renders the selected stickman drawing into its own RenderTexture, then reads it back a set
/// number of frames later.
/// </summary>
public class StickmanCapture : MonoBehaviour {
	public int				renderSize					= 1024;
	public RenderTexture	texture;
	public bool				captureTrigger				= false;
	public GameObject pressplay;
	public GameObject congration;
	private int				captureTimer				= 0;
	private bool			_capturing					= false;
	private Camera			_camera;
	private Vector2			_textureSize;
	private StickmanDrawing _stickmanDrawing;
	public string			stickmanName;
	public bool				useStickmanName				= false;
	private DrawingData		_data;

	// Update is called once per frame
	public void Update() {
		if (captureTrigger) {
			captureTrigger	= false;
			Capture();
		}
	}

	void Start() {
		pressplay.SetActive(false);
		// Capture and Rasterize both use this camera, so one must exist among the children.
		_camera = GetComponentInChildren<Camera>();
	}

	void LateUpdate() {
		if (_capturing) {
			captureTimer++;
			// Waits 50 LateUpdate frames after Capture so the drawing has rendered before it is
			// read.
			if (captureTimer >= 50) {
				Rasterize();
				_capturing	= false;
				captureTimer	= 0;
			}
		}
	}

	/// <summary>
	/// Captures the selected drawing from the savegame, renders a stickman and captures it in a rendertexture
	/// </summary>
	public void Capture() {
		// When no stickman drawing is selected, nothing is created and no capture starts.
		if (SaveGameManager.instance.GetSelectedData(out _data, DrawingType.Stickman)) {
			_stickmanDrawing					= new GameObject().AddComponent<StickmanDrawing>();
			_stickmanDrawing.transform.parent	= transform;
			_stickmanDrawing.gameObject.layer	= gameObject.layer;
			_stickmanDrawing.transform.localPosition	= Vector3.zero;
			_stickmanDrawing.transform.localScale		= Vector3.one;
			_stickmanDrawing.LoadDrawing(_data, false);

			// Freeze the distortion animation, otherwise the picture will morph in odd ways while capturing
			_stickmanDrawing.distortion.animator.enabled	= false;

			// StickmanDrawing takes a (likely) asynchronous moment to render, pass on screen capture request to the next LateUpdate cycle
			_capturing					= true;

			// The longer side always gets renderSize. With 1024, a ratio of 0.5 gives 512x1024 and
			// a ratio of 2 gives 1024x512.
			float textureRatio	= _stickmanDrawing.transform.localScale.x / _stickmanDrawing.transform.localScale.y;
			// Releases the previous target so repeated captures don't keep the old texture's GPU
			// memory.
			if (_camera.targetTexture != null) {
				_camera.targetTexture.Release();
			}

			// Note that these rendersizes must adhere to DPI convention to avoid undersampled output
			if (textureRatio < 1) {
				_textureSize	= new Vector2((int)(textureRatio * renderSize), renderSize);
			} else {
				_textureSize	= new Vector2(renderSize, (int)(renderSize / textureRatio));
			}
			
			// Create a rendertexture and attach it to the camera
			texture							= new RenderTexture((int) _textureSize.x, (int) _textureSize.y, 24);
			texture.Create();
			_camera.targetTexture			= texture;

			// Store stickman name just in case
			if (useStickmanName) 
				stickmanName	= _stickmanDrawing.name;
		}
	}

	/// <summary>
	/// Reads the rendertexture into a texture and finishes the capture
	/// </summary>
	private void Rasterize() {
		// Must run after Capture has assigned texture and _stickmanDrawing, otherwise they are
		// null here.
		RenderTexture.active = texture;
		Vector2 textureSize	 = new Vector2(texture.width, texture.height);
		// Note that format, mipChain and linear should be exactly the same as renderingCamera's texture settings
		// or the color space of the read texture will be incorrect
		Texture2D	tex			= new Texture2D((int) textureSize.x, (int) textureSize.y, TextureFormat.ARGB32, false);
		tex.ReadPixels(new Rect(0, 0, textureSize.x, textureSize.y), 0, 0);
		RenderTexture.active	= null;
		// The read texture is only local. This step shows the finished indicator and detaches the
		// camera.
		congration.SetActive(true);

		_camera.clearFlags = CameraClearFlags.SolidColor;
		// Detaching stops the camera from rendering into the capture texture. The drawing is then
		// hidden.
		_camera.targetTexture = null;
		_stickmanDrawing.gameObject.SetActive(false);
	}
}
