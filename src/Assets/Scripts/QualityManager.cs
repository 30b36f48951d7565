/*
 * Picks terrain and fog shaders from a quality tier. The tier comes from the graphics level chosen
 * in the menu or, when that level is zero, from the measured frame rate. Start loads the shaders,
 * applies them, and then reads the saved level. Update waits for the main camera to be set up. It
 * maps each level change to a tier, refreshes the buttons, and reapplies shaders whenever the tier
 * changes. On level zero it also steps the tier up or down once the frame rate has stayed outside
 * a band for a while.
 */
using UnityEngine;

public class QualityManager : MonoBehaviour
{
	public GraphicsLevel graphicsLevel;
	/// <summary>
	/// Starts at the enum default, so a saved level equal to that default triggers no tier mapping
	/// or button refresh on the first frame.
	/// </summary>
	private GraphicsLevel _lastGfxLevel;

	public QualityLevel quality = QualityLevel.Beautiful;

	private QualityLevel _lastQuality = QualityLevel.Beautiful;

	private float _lowFPS = 20f;

	private float _highFPS = 40f;

	/// <summary>
	/// Seconds the frame rate must stay out of the 20–40 band before the tier moves one step.
	/// </summary>
	private float _fpsTime = 3f;

	public MeshRenderer terrain;

	public MeshRenderer fog;

	public LiquidType liquidType;

	private Shader _terrainSimple;

	private Shader _terrainNormal;

	private Shader _terrainBeautiful;

	private Shader _fogSimple;

	private Shader _fogNormal;

	private float _fpsTimer = 3f;

	private HUDFPS _fps;

	private bool _cameraSetup;

	public UIButton graphicsLeft;

	public UIButton graphicsRight;

	public UILabel text;

	private void Start()
	{
		if (terrain)
		{
			_terrainSimple = Resources.Load("Shaders/CanyonShaderSimple") as Shader;
			_terrainNormal = Resources.Load("Shaders/CanyonShader") as Shader;
			_terrainBeautiful = Resources.Load("Shaders/CanyonShaderBeautiful") as Shader;
		}
		if (fog)
		{
			_fogSimple = Resources.Load("Shaders/FogShaderSimple") as Shader;
			_fogNormal = Resources.Load("Shaders/FogShader") as Shader;
		}
		_fps = Object.FindObjectOfType<HUDFPS>();
		// Runs before the saved level is read, so the first shaders reflect the inspector's
		// quality until Update maps the level.
		SetShaders();
		graphicsLevel = SaveGameManager.instance.saveData.graphicsLevel;
	}

	private void Update()
	{
		if (!MainCamera.instance.setup)
		{
			return;
		}
		if (_lastGfxLevel != graphicsLevel)
		{
			switch (graphicsLevel)
			{
			case GraphicsLevel.Low:
				quality = QualityLevel.Simple;
				break;
			case GraphicsLevel.Med:
				quality = QualityLevel.Normal;
				break;
			case GraphicsLevel.High:
				quality = QualityLevel.Beautiful;
				break;
			}
			_lastGfxLevel = graphicsLevel;
			CorrectButtons();
		}
		if (_lastQuality != quality)
		{
			SetShaders();
			_lastQuality = quality;
		}
		// Frame-rate adaptation runs only while graphicsLevel is zero, and any other level pins
		// the tier.
		if (graphicsLevel != 0)
		{
			return;
		}
		if (!_fps)
		{
			Debug.LogError("There is no HUDFPS in the scene!");
			return;
		}
		if (_fps.FPS <= 0f)
		{
			return;
		}
		// For example, at 15 FPS on Normal the timer counts down for 3 seconds, then the tier
		// drops to Simple and the timer restarts. A rate back inside 20–40, or a tier already at
		// the limit, resets the countdown.
		if (_fps && ((_fps.FPS < _lowFPS && quality != QualityLevel.Simple) || (_fps.FPS > _highFPS && quality != QualityLevel.Beautiful)))
		{
			_fpsTimer -= Time.deltaTime;
			if (_fpsTimer <= 0f)
			{
				// Above 40 FPS the tier is raised; otherwise, being below 20, it is lowered.
				if (_fps.FPS > _highFPS)
				{
					TightenUpTheGraphics();
				}
				else
				{
					LoosenUpTheGraphics();
				}
				_fpsTimer = _fpsTime;
			}
		}
		else if (_fpsTimer < _fpsTime)
		{
			_fpsTimer = _fpsTime;
		}
	}

	public void TightenUpTheGraphics()
	{
		// Relies on QualityLevel being ordered from Simple up to Beautiful, and caps the increase
		// at Beautiful.
		if (quality < QualityLevel.Beautiful)
		{
			quality++;
		}
	}

	public void LoosenUpTheGraphics()
	{
		if (quality > QualityLevel.Simple)
		{
			quality--;
		}
	}

	public void SetShaders()
	{
		if (Liquids.instance)
		{
			Liquids.instance.SetGraphicsQuality(quality);
		}
		// Any tier other than Simple or Beautiful takes the default branch and gets the normal
		// shaders. Beautiful pairs the beautiful terrain shader with the normal fog.
		switch (quality)
		{
		case QualityLevel.Simple:
			if (terrain)
			{
				terrain.material.shader = _terrainSimple;
			}
			if (fog)
			{
				fog.material.shader = _fogSimple;
			}
			break;
		default:
			if (terrain)
			{
				terrain.material.shader = _terrainNormal;
			}
			if (fog)
			{
				fog.material.shader = _fogNormal;
			}
			break;
		case QualityLevel.Beautiful:
			if (terrain)
			{
				terrain.material.shader = _terrainBeautiful;
			}
			if (fog)
			{
				fog.material.shader = _fogNormal;
			}
			break;
		}
	}

	public void CorrectButtons()
	{
		if (graphicsLeft && graphicsRight && text)
		{
			// Right is enabled below High, left is enabled above zero, and the label shows the
			// level name.
			graphicsRight.isEnabled = graphicsLevel < GraphicsLevel.High;
			graphicsLeft.isEnabled = graphicsLevel > 0;
			text.text = graphicsLevel.ToString();
		}
	}
}
