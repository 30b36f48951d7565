/*
 * A settings panel that edits volume, graphics level, screen resolution, fullscreen and language,
 * and writes the changes into SaveGameManager's save data. Button handlers change the values at
 * once but only set flags for the slower work; the quality switch and the save to disk are done
 * inside Hide, once the panel is fully open and starts closing. Show and Hide drive a
 * TweenPosition, and TweenFinished either completes a close, showing the pause menu unless told to
 * skip it, or runs a Hide that was asked for while the panel was still sliding in. Start reads the
 * saved values and the current screen mode to fill the controls.
 */
using UnityEngine;
using System.Collections;

public class UISettingsMenu : MonoBehaviour {
    public bool showing;
    public bool opening;

    public UISlider sfxSlider;
    public UISlider musicSlider;
    public UILabel graphicsLabel;
    public UILabel resolutionLabel;
    public UILabel languageLabel;
    public GameObject fullScreenX;
    public UILabel version;

    public GameObject graphicsLeft;
    public GameObject graphicsRight;

    public GameObject standAloneSettings;
    public GameObject mobileSettings;

    /// <summary>
    /// Taken when the component is constructed, so SaveGameManager.instance must already exist by
    /// then.
    /// </summary>
    private readonly SaveGameManager _saveGameManager = SaveGameManager.instance;


    private bool _visible = true;
    public bool visible { get { return _visible; } }

    private bool _hiding;
    private bool _skipPauseMenu;

    private TweenPosition _tweenPosition;
    private UIPauseMenu _pauseScreen;
    private QualityManager _qualityManager;

    /// <summary>
    /// Deferred-work flags: set by the handlers and handled in Hide, or in TweenFinished for
    /// needToHide.
    /// </summary>
    private bool needSetQuality;
    private bool needToSave;
    private bool needToHide;

    /// <summary>
    /// The saved language index points into this array, so reordering it changes which language old
    /// saves load.
    /// </summary>
    string[] _languages = new string[] { "English", "Chinese", "French", "German", "Italian", "Korean", "Portuguese", "Russian", "Spanish", "Traditional Chinese" };

    private Resolution[] _resolutions;
    private int _currentResolution;
    private int _currentLanguage;

    void Awake()
    {
        // On the title screen the panel starts out not visible; elsewhere it is treated as visible
        // until hidden.
        if (TitleScreenManager.instance)
            _visible = false;

        _tweenPosition = GetComponent<TweenPosition>();
        // The tween is disabled so it does not play by itself on load; Show and Hide start it.
        _tweenPosition.enabled = false;

        _pauseScreen = FindObjectOfType<UIPauseMenu>();

        _qualityManager = FindObjectOfType<QualityManager>();

        if (version)
            version.text = "1.2.0.10";
    }

    void Start()
    {
        sfxSlider.value = _saveGameManager.saveData.soundVolume;
        musicSlider.value = _saveGameManager.saveData.musicVolume;
        SyncGraphicsUI();

        if (standAloneSettings)
            standAloneSettings.SetActive(true);
        if (mobileSettings)
            DestroyImmediate(mobileSettings);
        
        
        _resolutions = Screen.resolutions;

        // If no listed resolution matches the current one, the index stays 0 and the label keeps
        // its default text.
        for (int i = 0; i < _resolutions.Length; i++)
        {
            if (_resolutions[i].width == Screen.currentResolution.width && _resolutions[i].height == Screen.currentResolution.height)
            {
                _currentResolution = i;

                Resolution res = _resolutions[_currentResolution];
                resolutionLabel.text = res.width+"x"+res.height;
                break;
            }
        }

        fullScreenX.SetActive(Screen.fullScreen);

        _currentLanguage = SaveGameManager.instance.saveData.currentLanguage;
        SetLanguage();
    }

    public void Show()
    {
        _visible = true;
        opening = true;

        if(GameScreen.instance)
            GameScreen.instance.SetTimeScale(0);

        _hiding = false;
        gameObject.SetActive(true);
        // The show sound plays only when the panel is less than halfway open, so reopening a panel
        // that is mostly shown stays silent.
        if (_tweenPosition.tweenFactor < 0.5f)
            UISoundController.instance.PlayMenuShowSound();

        _tweenPosition.PlayForward();
    }

    public void Hide(bool skipPauseMenu = false)
    {
        _visible = false;
        _skipPauseMenu = skipPauseMenu;

        // A Hide that arrives while the panel is still opening is only recorded; TweenFinished
        // calls Hide again once the panel is fully in.
        if (_tweenPosition.tweenFactor < 1)//we're still moving into place. Wait for the tween to finish
        {
            needToHide = true;
        }
        else
        {
            // This is a pain, but we need to close the settings menu, then set the quality so we can see the difference (hopefully)
            if (needSetQuality)
            {
                needSetQuality = false;

                if (_qualityManager)
                    _qualityManager.graphicsLevel = _saveGameManager.saveData.graphicsLevel;
            }
            if (needToSave)
            {
                needToSave = false;

                _saveGameManager.SaveGameData();
            }

            _hiding = true;
            // The hide sound plays at half volume, and only when the panel is more than halfway
            // in.
            if (_tweenPosition.tweenFactor > 0.5f)
                UISoundController.instance.PlayMenuHideSound(0.5f);

            _tweenPosition.PlayReverse();
        }
    }

    public void TweenFinished()
    {
        if (_hiding)
        {
            showing = false;

            // The pause menu returns after the close unless the caller asked to skip it, for
            // example when leaving the pause flow altogether.
            if (_pauseScreen && !_skipPauseMenu)
                _pauseScreen.Show();

            _hiding = false;
            gameObject.SetActive(false);
        }
        else
        {
            showing = true;
            opening = false;

            // Handles the Hide that was deferred while the panel was opening.
            if (needToHide)
            {
                needToHide = false;
                Hide();
            }
        }
    }

    #region button handlers for UIButtons
    public void UpdateMusicVolume()
    {
        _saveGameManager.saveData.musicVolume = musicSlider.value;
        if (MusicController.instance)
            MusicController.instance.SetVolume(_saveGameManager.saveData.musicVolume);

        // The volume applies at once; saving to disk waits for Hide.
        needToSave = true;
    }
    public void UpdateSoundVolume()
    {
        _saveGameManager.saveData.soundVolume = sfxSlider.value;
        AudioListener.volume = _saveGameManager.saveData.soundVolume;

        needToSave = true;
    }

    public void NextResolution()
    {
        // Stepping forward wraps around, so with 5 resolutions index 4 goes back to 0.
        _currentResolution = (_currentResolution + 1) % _resolutions.Length;
        Resolution res = _resolutions[_currentResolution];
        Screen.SetResolution(res.width, res.height, Screen.fullScreen);
        resolutionLabel.text = res.width + "x" + res.height;
    }

    public void PreviousResolution()
    {
        // The C# remainder keeps the sign, so 0 - 1 gives -1, and adding the length wraps it to
        // the last entry, 4 of 5.
        _currentResolution = (_currentResolution - 1) % _resolutions.Length;
        if (_currentResolution < 0)
            _currentResolution += _resolutions.Length;

        Resolution res = _resolutions[_currentResolution];
        Screen.SetResolution(res.width, res.height, Screen.fullScreen);
        resolutionLabel.text = res.width + "x" + res.height;
    }

    public void NextLanguage()
    {
        needToSave = true;

        _currentLanguage = (_currentLanguage + 1) % _languages.Length;
        SetLanguage();
    }

    public void PreviousLanguage()
    {
        needToSave = true;

        _currentLanguage = (_currentLanguage - 1) % _languages.Length;
        if (_currentLanguage < 0)
            _currentLanguage += _languages.Length;

        SetLanguage();
    }

    public void ToggleFullscreen()
    {
        Resolution res = _resolutions[_currentResolution];
        Screen.SetResolution(res.width, res.height, !Screen.fullScreen);

        // Screen.fullScreen is read again one frame later, after the mode change has taken effect,
        // so the checkbox matches the real state.
        StartCoroutine(ToggleX());
    }

    IEnumerator ToggleX()
    {
        yield return null;

        fullScreenX.SetActive(Screen.fullScreen);
    }

    public void IncreaseGraphicsSetting()
    {
        // The level is clamped between Low and High, and a press at either end leaves it
        // unchanged.
        if (_saveGameManager.saveData.graphicsLevel < GraphicsLevel.High)
            ++_saveGameManager.saveData.graphicsLevel;

        SyncGraphicsUI();

        needToSave = true;
        needSetQuality = true;
    }
    public void DecreaseGraphicsSetting()
    {
        if (_saveGameManager.saveData.graphicsLevel > GraphicsLevel.Low)
            --_saveGameManager.saveData.graphicsLevel;


        SyncGraphicsUI();

        needToSave = true;
        needSetQuality = true;
    }

    /// <summary>
    /// The arrows are hidden at each end of the range, so Low shows only the right arrow and High
    /// shows only the left.
    /// </summary>
    void SyncGraphicsUI()
    {
        if (graphicsLabel)
            graphicsLabel.text = Localization.Get(_saveGameManager.saveData.graphicsLevel.ToString()).ToUpperInvariant();

        if (_saveGameManager.saveData.graphicsLevel > GraphicsLevel.Low)
            graphicsLeft.SetActive(true);
        else
            graphicsLeft.SetActive(false);

        if (_saveGameManager.saveData.graphicsLevel < GraphicsLevel.High)
            graphicsRight.SetActive(true);
        else
            graphicsRight.SetActive(false);

    }

    /// <summary>
    /// Stores the index in the save data, switches Localization, then relabels the controls whose
    /// text depends on the language.
    /// </summary>
    public void SetLanguage()
    {
        SaveGameManager.instance.saveData.currentLanguage = _currentLanguage;

        Localization.language = _languages[_currentLanguage];

        if (languageLabel)
        {
            // The label shows each language's own name, so a player can find their language after
            // switching away from it by mistake.
            switch (Localization.language)
            {
                case "English":
                    languageLabel.text = "ENGLISH";
                    break;
                case "Chinese":
                    languageLabel.text = "中文";
                    break;
                case "French":
                    languageLabel.text = "FRANÇAIS";
                    break;
                case "German":
                    languageLabel.text = "DEUTSCH";
                    break;
                case "Italian":
                    languageLabel.text = "ITALIANO";
                    break;
                case "Korean":
                    languageLabel.text = "한국어";
                    break;
                case "Portuguese":
                    languageLabel.text = "PORTUGUÊS";
                    break;
                case "Russian":
                    languageLabel.text = "РУССКИЙ";
                    break;
                case "Spanish":
                    languageLabel.text = "ESPAÑOL";
                    break;
                case "Traditional Chinese":
                    languageLabel.text = "繁體中文";
                    break;
                default:
                    languageLabel.text = Localization.language.ToUpperInvariant();
                    break;
            }
        }

        // The graphics label and the title screen text are fetched again so they appear in the new
        // language straight away.
        if (graphicsLabel)
            graphicsLabel.text = Localization.Get(_saveGameManager.saveData.graphicsLevel.ToString()).ToUpperInvariant();
        if (TitleScreenManager.instance)
            TitleScreenManager.instance.SetText();
    }
    #endregion
}
