using UnityEngine;

/// <summary>
/// Drifts a sprite across the XZ plane, wraps it inside bounds, and fades its scale and alpha
/// toward zero on request.
/// </summary>
public class Cloud : MonoBehaviour{
	/// <summary>
	/// Velocity of the cloud.
	/// </summary>
	public Vector2 speed;
	
	/// <summary>
	/// Seamless edges of all clouds
	/// </summary>
	public Rect bounds;
	
	/// <summary>
	/// The fade limit. The bottom limit of scale and alpha can go.
	/// </summary>
	public float fadeLimit = 0.25f;
	
	
	/// <summary>
	/// Makes the cloud go away faster.
	/// </summary>
	public float fadeExaggerate = 0.25f;
	
	
	/// <summary>
	/// Makes the cloud go away faster.
	/// </summary>
	public float fadeExaggerateAmount = 2.0f;
	
	/// <summary>
	/// The speed at which the cloud fades.
	/// </summary>
	public float fadeSpeed;
	
	
	/// <summary>
	/// How long it takes for the cloud to fade.
	/// </summary>
	public float fadeTime = 1;
	
	
	/// <summary>
	/// The original scale.
	/// </summary>
	private Vector3 _origScale;
	
	
	/// <summary>
	/// The fade progress.
	/// </summary>
	private float _fadeProgress;
	
	
	/// <summary>
	/// The original color.
	/// </summary>
	private Color _origColor;
	
	/// <summary>
	/// The fade color.
	/// </summary>
	private Color _fadeColor;
	
	/// <summary>
	/// Are we currently fading?
	/// </summary>
	private bool _fading;
	
	/// <summary>
	/// The timer for the fading sequence.
	/// </summary>
	private float _fadeTimer;
	
	/// <summary>
	/// The sprite renderer.
	/// </summary>
	private SpriteRenderer _sprite;
	
	/// <summary>
	/// The last scale for interpolation.
	/// </summary>
	private Vector3 _lastScale;
	
	/// <summary>
	/// The last color for interpolation.
	/// </summary>
	private Color _lastColor;
	
	/// <summary>
	/// The new scale for interpolation.
	/// </summary>
	private Vector3 _newScale;
	
	/// <summary>
	/// The new color for interpolation.
	/// </summary>
	private Color _newColor;
	
	
	/// <summary>
	/// When the cloud is started.
	/// </summary>
	private void Start(){
		_sprite = GetComponent< SpriteRenderer >();
		_origScale = transform.localScale;
		_origColor = _sprite.color;
		_fadeColor = new Color(_origColor.r, _origColor.g, _origColor.b, 0);
	}
	
	
	/// <summary>
	/// Called once per frame.
	/// </summary>
	private void Update(){
		// update position
		transform.position += new Vector3(speed.x, 0, speed.y) * Time.deltaTime;
		
		// screen wrap horizontal
		if (transform.position.x < bounds.x){
			// The wrap moves by one width per frame. A cloud further out than one width takes
			// several frames to come back inside.
			transform.position += new Vector3(bounds.width, 0, 0);
		}if (transform.position.x > bounds.x + bounds.width){
			transform.position -= new Vector3(bounds.width, 0, 0);
		}
		
		// screen wrap vertical
		if (transform.position.z < bounds.y){
			// The Rect's y and height are used as world z here.
			transform.position += new Vector3(0, 0, bounds.height);
		}if (transform.position.z > bounds.y + bounds.height){
			transform.position -= new Vector3(0, 0, bounds.height);
		}
		
		// see if we are fading
		if (_fading){
			// fadeTime must not be zero. Percent can pass 1 on the last step; Lerp clamps it, so
			// the fade ends exactly on the target.
			float percent = _fadeTimer / fadeTime;
			transform.localScale = Vector3.Lerp(_lastScale, _newScale, percent);
			_sprite.color = Color.Lerp(_lastColor, _newColor, percent);
			if (percent >= 1){
				_fadeTimer = 0;
				_fading = false;
			}else{
				_fadeTimer += Time.deltaTime;
			}
		}
	}
	
	
	/// <summary>
	/// Sets the fade progress.
	/// </summary>
	/// <param name="p">Fade progress percentage.</param>
	public void SetFadeProgress(float p){
		// With the defaults 0.25 and 2, p = 0.2 gives 0.4 and p = 0.25 gives 0.5. The rest maps
		// linearly onto 0.5–1, so p = 0.625 gives 0.75.
		if (p < fadeExaggerate){
			_fadeProgress = p * fadeExaggerateAmount;
		}else if (p >= 1){
			_fadeProgress = 1;
		}else{
			float oldLerp = fadeExaggerate * fadeExaggerateAmount;
			_fadeProgress = Mathf.Clamp(oldLerp + (p - fadeExaggerate) / (1 - fadeExaggerate) * (1 - oldLerp), 0, 1);
		}
		_fading = true;
		// The fade starts from the current scale and color, so a new call during a fade blends on
		// without a jump.
		_lastScale = transform.localScale;
		// Before Start runs _sprite is null, and _lastColor keeps whatever it held before.
		if (_sprite){
			_lastColor = _sprite.color;
		}
		_newScale = Vector3.Lerp(_origScale, Vector3.zero, _fadeProgress);
		_newColor = Color.Lerp(_origColor, _fadeColor, _fadeProgress);
	}
}
