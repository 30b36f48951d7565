/*
 * Serves as the scene-wide hub for the in-game interface, reached through the static instance set
 * in Awake and cleared in OnDestroy. Its Show and Hide methods swap the play HUD for full-screen
 * panels, pairing each panel with menuBackground and usually calling HideGameUI first. It also
 * owns the time scale: _slowed drives a gradual slow-down in Update, and SetTimeScale(1) is the
 * path that clears it. Update also watches the sharing service and schedules the receive screen
 * through a coroutine that first clears menus that would block it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Epic2AssetBundleManager;
using Heyzap;
using Newtonsoft.Json;
using UnityEngine;
using Random = UnityEngine.Random;

public class GameScreen : MonoBehaviour
{
    public static GameScreen instance;

    public GameObject spinner;

    /// <summary>
    /// Extra objects switched on and off together with the HUD by StartHidden, EnableUI, HideGameUI
    /// and ShowGameUI; no entry may be null.
    /// </summary>
    public GameObject[] otherGameUI;

    private UIHeartBar _heartBar;
    private UIDrawBar _drawBar;
    public  UIDrawControls   drawControls;
    public  Minimap   miniMap;
    public  UIPauseMenu   pauseMenu;
    public  UIDeathMenu   deathMenu;
    public  UIPanel   snapModePause;
    public  TweenPosition   pauseButton;
    public  TweenPosition miniMapButton;
    public  GameObject   menuBackground;
    public  UIFirstCollectDropDown   firstPuzzlePopup;
    public  UIFirstCollectDropDown   firstColorPopup;
    public UIFirstCollectDropDown firstHeartPopup;
    public UIFirstCollectDropDown firstPencilPopup;
    public UIExplainShareDropDown explainShareDropDown;
    public UIButton sketchbookButton;
    public UIWidget skipCutsceneButton;

    public  GameObject   errorPopup;
    private UIPencilBar _pencilBar;

    private UIInventoryBar _inventoryBar;
    private UIWhiteFlash _whiteFlash;
    /// <summary>
    /// _slowed asks Update to ease time down toward _slowTimeScale. _needSlow marks a pending
    /// SlowTime request and is cleared by SetTimeScale(1), so a request made before time is
    /// restored cannot turn slowing back on.
    /// </summary>
    private bool _slowed;
    /// <summary>
    /// Set by the ad display listener registered in Awake.
    /// </summary>
    private bool _adShowing;
    
    private bool _needSlow;

    private bool _quit = false;

    /// <summary>
    /// Becomes false in HideGameUI and true in ShowGameUI; StartHidden and EnableUI leave it
    /// unchanged.
    /// </summary>
    public bool gameUIVisible = true;

    public UIHeartBar heartBar
    {
        get { return _heartBar; }
    }
    
    public UI2DSprite vignette;

    /// <summary>
    /// Floor for the gradual slow-down in Update: while drawing, time drops to about a third of
    /// normal speed.
    /// </summary>
    private float  _slowTimeScale = 0.33f;
    
    private void Awake()
    {
        Application.runInBackground = false;

        instance = this;

        // When the loader has a parent, this screen moves under that same parent.
        if (GameScreenLoader.instance && GameScreenLoader.instance.transform.parent)
        {
            transform.parent = GameScreenLoader.instance.transform.parent;
        }

        // These are looked up once here and may be null; most later callers check them first.
        _heartBar        = this.GetComponentInChildren<UIHeartBar>();
        _drawBar         = this.GetComponentInChildren<UIDrawBar>();
        _pencilBar       = this.GetComponentInChildren<UIPencilBar>();
        _inventoryBar    = this.GetComponentInChildren<UIInventoryBar>();
        _whiteFlash      = this.GetComponentInChildren<UIWhiteFlash>();

        // A value assigned in the inspector takes priority; otherwise the children are searched.
        if (!drawControls)
        {
            drawControls = this.GetComponentInChildren<UIDrawControls>();
        }
  
        // GetComponentInChildren skips inactive objects, so the button is switched on just long
        // enough to find and localize its label. It is then hidden until ShowSkipCutscenButton.
        if (skipCutsceneButton)
        {
            skipCutsceneButton.gameObject.SetActive(true);
            
            UILabel label = skipCutsceneButton.GetComponentInChildren<UILabel>();
            label.text = Localization.Get("Skip").ToUpperInvariant();
            
            skipCutsceneButton.gameObject.SetActive(false);
        }
        
        // Only the "show" and "hide" states change _adShowing; any other state leaves it as it
        // was.
        HZInterstitialAd.AdDisplayListener listener = (adState, adTag) =>
        {
            if (adState == "hide")
            {
                _adShowing = false;
            }
            else if (adState == "show")
            {
                _adShowing = true;
            }
        };

        HZInterstitialAd.SetDisplayListener(listener);
    }
    
    void Start()
    {
        if (menuBackground)
        {
            menuBackground.SetActive(false);
        }

        if (!pauseMenu)
        {
            pauseMenu = FindObjectOfType<UIPauseMenu>();
        }
        
        if (spinner)
        {
            spinner.SetActive(false);
        }
        
        if (gameUIVisible && !Letterbox.instance || Letterbox.instance.startHidden)
        {
            RefreshGameUI();
        }

        // The sketchbook button stays hidden until the sketchbook is collected, except when
        // DLCManager reports DLC.
        if (sketchbookButton && !SaveGameManager.instance.saveData.sketchbookCollected && !DLCManager.instance.isDLC)
        {
            sketchbookButton.gameObject.SetActive(false);
        }
    }


    public void ShowDrawUI(DrawingType drawingType)
    {
        // _slowed is set at once, so Update begins easing time down on the next frame. SlowTime
        // also records _needSlow and checks again after half a second.
        _slowed = true;
        
        StartCoroutine(SlowTime());

        UISketchbook.instance.Hide(false);
        
        HideGameUI();
        
        _drawBar.Show(drawingType);

        if (WalkTarget.instance)
        {
            WalkTarget.instance.gameObject.SetActive(false);
        }

        if (Player.instance)
        {
            // Cancels the player's current action so it does not continue behind the draw bar.
            Player.instance.CancelAction();
        }
    }

    public void ShowCanvasDrawUI(DrawingType drawingType, bool backAvailable = true)
    {
        if (vignette)
        {
            vignette.gameObject.SetActive(false);
        }
        
        // Time freezes while drawing on the canvas, except during the intro, where play keeps
        // running.
        if (!DrawingManager.instance.intro)
        {
            SetTimeScale(0);
        }
        
        if (UISketchbook.instance)
        {
            UISketchbook.instance.Hide(true);
        }

        HideGameUI();

        UICanvasDraw.instance.Show(drawingType, backAvailable);
        
        // menuBackground is not null-checked here, so it must be assigned.
        menuBackground.SetActive(false);
    }

    // More aggressive than HideGameUI
    public void StartHidden()
    {
        // Unlike HideGameUI, this deactivates objects outright instead of playing tweens. It also
        // switches off the draw controls and the draw bar, and it leaves gameUIVisible unchanged.
        if (_inventoryBar)
        {
            _inventoryBar.gameObject.SetActive(false);
        }

        if (sketchbookButton)
        {
            sketchbookButton.gameObject.SetActive(false);
        }

        if (drawControls)
        {
            drawControls.gameObject.SetActive(false);
        }

        if (_drawBar)
        {
            _drawBar.gameObject.SetActive(false);
        }

        if (_pencilBar)
        {
            _pencilBar.gameObject.SetActive(false);
        }

        if (_heartBar)
        {
            _heartBar.gameObject.SetActive(false);
        }

        if (pauseButton)
        {
            pauseButton.gameObject.SetActive(false);
        }
        
        if (miniMapButton)
        {
            miniMapButton.gameObject.SetActive(false);
        }

        if (UINameDropDown.instance)
        {
            UINameDropDown.instance.background.gameObject.SetActive(false);
            UINameDropDown.instance.gameObject.SetActive(false);
        }

        if (UICanvasDraw.instance)
        {
            UICanvasDraw.instance.Hide();
        }

        if (otherGameUI != null)
        {
            for (int i = 0; i < otherGameUI.Length; i++)
            {
                otherGameUI[i].SetActive(false);
            }
        }
    }

    public void EnableUI()
    {
        // Reverses StartHidden. The inventory bar only comes back once the sketchbook is collected
        // or in DLC, while the sketchbook button is switched on regardless.
        if (_inventoryBar)
        {
            if (SaveGameManager.instance.saveData.sketchbookCollected || DLCManager.instance.isDLC)
            {
                _inventoryBar.gameObject.SetActive(true);
            }
        }

        if (sketchbookButton)
        {
            sketchbookButton.gameObject.SetActive(true);
        }
        
        
        if (drawControls)
        {
            drawControls.gameObject.SetActive(true);
        }

        if (_drawBar)
        {
            _drawBar.gameObject.SetActive(true);
        }

        if (_pencilBar)
        {
            _pencilBar.gameObject.SetActive(true);
        }

        if (_heartBar)
        {
            _heartBar.gameObject.SetActive(true);
        }

        if (pauseButton)
        {
            pauseButton.gameObject.SetActive(true);
        }
        
        if (miniMapButton)
        {
            miniMapButton.gameObject.SetActive(true);
        }

        if (UISketchbook.instance)
        {
            UISketchbook.instance.gameObject.SetActive(true);
        }

        if (otherGameUI != null)
        {
            for (int i = 0; i < otherGameUI.Length; i++)
            {
                otherGameUI[i].SetActive(true);
            }
        }

        // Ends by refreshing the pencil and inventory bar buttons.
        RefreshGameUI();
    }

    public void HideDrawUI()
    {
        // _drawBar and drawControls are used without null checks, so both must exist whenever this
        // runs. The canvas and name drop-down are hidden only if they are currently visible.
        _drawBar.Hide();

        if (vignette)
        {
            vignette.gameObject.SetActive(true);
        }
        
        if (UICanvasDraw.instance && UICanvasDraw.instance.visible)
        {
            UICanvasDraw.instance.Hide();
        }

        if (UINameDropDown.instance && UINameDropDown.instance.visible)
        {
            UINameDropDown.instance.Hide();
        }
        
        drawControls.Hide();
    }

    public void HideGameUI()
    {
        gameUIVisible = false;
        
        
        if (_inventoryBar)
        {
            _inventoryBar.gameObject.SetActive(false);
        }

        if (sketchbookButton)
        {
            sketchbookButton.gameObject.SetActive(false);
        }


        if (_pencilBar)
        {
            _pencilBar.Hide();
        }

        if (_heartBar)
        {
            _heartBar.gameObject.SetActive(false);
        }

        // The pause and minimap buttons are tweened out instead of deactivated, so ShowGameUI can
        // bring them back with PlayForward.
        if (pauseButton)
        {
            pauseButton.PlayReverse();
        }
        
        if (miniMapButton)
        {
            miniMapButton.PlayReverse();
        }
       

        if (otherGameUI != null)
        {
            for (int i = 0; i < otherGameUI.Length; i++)
            {
                otherGameUI[i].SetActive(false);
            }
        }
    }

    public void RefreshGameUI()
    {
        // Each bar is refreshed only if Awake found it.
        if (_pencilBar)
        {
            _pencilBar.RefreshButtons();
        }

        if (_inventoryBar)
        {
            _inventoryBar.RefreshButtons();
        }
    }

    public void TryShowAd(float wait = 0)
    {
        // Proceeds only for players without the full-game unlock. In DLC it also needs
        // fullDrawnBelowUnlocked. More than five minutes must have passed since
        // saveData.lastAdShown, so a call four minutes after the last ad does nothing.
        if (!SaveGameManager.instance.purchaseData.fullGameUnlocked)
        {
            if (SaveGameManager.instance.purchaseData.fullDrawnBelowUnlocked || !DLCManager.instance.isDLC)
            {
                if (DateTime.UtcNow - SaveGameManager.instance.saveData.lastAdShown > TimeSpan.FromMinutes(5))
                {
                    StartCoroutine(ShowAd(wait));
                }
            }
        }
    }

    IEnumerator ShowAd(float wait)
    {
        float timer = 0;
        while (timer < wait)
        {
            timer += Time.unscaledDeltaTime;
            yield return null;
        }
    }
    
    public void ShowGameUI()
    {
        gameUIVisible = true;
        
        // Going through SetTimeScale instead of setting Time.timeScale directly also clears both
        // slow flags, so Update will not pull time back down.
        if (Time.timeScale != 1)
        {
            SetTimeScale(1);
        }

        if (menuBackground)
        {
            menuBackground.SetActive(false);
        }


        // Closes every overlay that might be open, each one only if it is present.
        if (UISketchbook.instance && UISketchbook.instance.visible)
        {
            UISketchbook.instance.Hide(false);
        }

        if (UIReceiveDrawingScreen.instance && UIReceiveDrawingScreen.instance.visible)
        {
            UIReceiveDrawingScreen.instance.Hide();
        }

        if (UIPuzzle.instance)
        {
            UIPuzzle.instance.Hide();
        }

        if (deathMenu)
        {
            deathMenu.Hide();
        }

        if (pauseMenu)
        {
            pauseMenu.Hide(false);
        }

        if (pauseButton)
        {
            pauseButton.PlayForward();
        }
        
        if (miniMapButton)
        {
            miniMapButton.PlayForward();
        }

        // HideDrawUI runs here, so the draw bar and draw controls must exist.
        HideDrawUI();

        // The inventory bar and sketchbook button return only once the sketchbook is collected or
        // in DLC.
        if (SaveGameManager.instance.saveData.sketchbookCollected || DLCManager.instance.isDLC)
        {
            if (_inventoryBar)
            {
                _inventoryBar.gameObject.SetActive(true);
            }

            if (sketchbookButton)
            {
                sketchbookButton.gameObject.SetActive(true);
            }
        }

        if (_pencilBar)
        {
            _pencilBar.Show();
        }
        
        if (_heartBar)
        {
            _heartBar.gameObject.SetActive(true);
        }

        if (otherGameUI != null)
        {
            for (int i = 0; i < otherGameUI.Length; i++)
            {
                otherGameUI[i].SetActive(true);
            }
        }
    }
    
    // From the button
    public void HideSketchbook(GameObject sender = null)
    {
        // Applies the selections made in the sketchbook before returning to play.
        DrawingManager.instance.EquipSelections();
        ShowGameUI();
    }
    
    public void HidePuzzle()
    {
        ShowGameUI();
    }

    public void ShowSketchbookTutorial()
    {
        HideDrawUI();
        HideGameUI();
        UISketchbook.instance.ShowTutorial();
        menuBackground.SetActive(true);
    }

    // From the button
    public void ShowSketchbook(int page = -1)
    {
        // Outside DLC, the first sketchbook opening shows the tutorial instead. If more than one
        // level is already unlocked, the tutorial is marked as shown, the save is written, and the
        // sketchbook opens normally.
        if (!SaveGameManager.instance.saveData.sketchbookTutorialShown && !DLCManager.instance.isDLC)
        {
            if (SaveGameManager.instance.saveData.levelsUnlocked > 1)
            {
                // prentend the tutorial is shown
                SaveGameManager.instance.saveData.sketchbookTutorialShown = true;
                SaveGameManager.instance.SaveGameData();
            }
            else
            {
                ShowSketchbookTutorial();
                return;
            }
            
           
        }

        HideDrawUI();
        
        HideGameUI();
        
        // UICanvasDraw, UISketchbook and menuBackground are used unchecked here, so they must
        // exist.
        UICanvasDraw.instance.Hide();

        if (UIPuzzle.instance)
        {
            UIPuzzle.instance.Hide();
        }
        
        UISketchbook.instance.Show(page);
        
        menuBackground.SetActive(true);
    }
    
    public void ShowSketchbookAtTab(DrawingType tab, int page = -1)
    {
        HideDrawUI();
        
        HideGameUI();
        
        UICanvasDraw.instance.Hide();

        if (UIPuzzle.instance)
        {
            UIPuzzle.instance.Hide();
        }
        
        UISketchbook.instance.Show(tab, page);
        
        menuBackground.SetActive(true);
    }

    public void ShowPuzzle()
    {
        HideDrawUI();
        HideGameUI();
        UICanvasDraw.instance.Hide();
        // The sketchbook is closed first so that only the puzzle remains on screen.
        UISketchbook.instance.Hide(false);
        UIPuzzle.instance.Show();
        menuBackground.SetActive(true);
    }

    public void ShowPauseMenu()
    {
        HideGameUI();
        pauseMenu.Show();
        menuBackground.SetActive(true);
    }
    
    public void ShowMiniMap()
    {
        if (miniMap)
        {
            HideGameUI();
            miniMap.Show();
            menuBackground.SetActive(true);
        }
    }
    
    public void ShowDeathMenu(DamageSource source)
    {
        HideGameUI();
        deathMenu.Show(source);
        menuBackground.SetActive(true);
        // Schedules an ad attempt with a two-second wait, subject to TryShowAd's unlock and
        // five-minute rules.
        TryShowAd(2f);
    }

    public void ShowRecieveDrawing(DrawingData drawing, bool devDrawing = false, bool shareReward = false)
    {
        // Ordinary received drawings are dropped during the intro, while dev drawings always pass.
        // Nothing happens if no receive screen exists.
        if (!devDrawing && DrawingManager.instance.intro)
        {
            return;
        }
            
        if (UIReceiveDrawingScreen.instance != null)
        {
            HideDrawUI();
            HideGameUI();

            if (pauseMenu)
            {
                pauseMenu.Hide(false);
            }
            
            if (UINameDropDown.instance)
            {
                UINameDropDown.instance.Hide();
            }

            if (UICanvasDraw.instance)
            {
                UICanvasDraw.instance.Hide();
            }

            if (UISketchbook.instance)
            {
                UISketchbook.instance.Hide(false);
            }
            
            menuBackground.SetActive(true);
            UIReceiveDrawingScreen.instance.Show(drawing, devDrawing, shareReward);
        }
    }

    // From the button
    public void HidePauseMenu()
    {
        pauseMenu.Hide(true);
    }

    public void Update()
    {
        // Easing is skipped while the pause menu is open or time is frozen at 0. While _slowed is
        // set, each frame subtracts the scaled deltaTime, so the steps shrink as time slows: from
        // 1 at 60 fps, the first step is about 0.017. Easing stops once the scale is at or below
        // 0.33, and it can end slightly under that. When _slowed is false, any leftover slow-down
        // snaps straight back to 1.
        if (pauseMenu && !pauseMenu.gameObject.activeInHierarchy && Time.timeScale != 0)
        {
            if (_slowed && Time.timeScale > _slowTimeScale)
            {
                Time.timeScale -= Time.deltaTime;
            }
            else if (!_slowed && Time.timeScale < 1)
            {
                Time.timeScale = 1;
            }
        }

        // Checked every frame. UseDrawing is called in the same frame the flag is seen, before the
        // coroutine starts; the coroutine later reads SharingService.instance.drawing.
        if (SharingService.instance.recievedDrawing && !DrawingManager.instance.intro)
        {
            SharingService.instance.UseDrawing();
            StartCoroutine(WaitShowRecieveDrawing());
        }
    }

    public IEnumerator WaitShowRecieveDrawing()
    {
        // Blocking menus are closed and time is reset to 1 first, because the WaitForSeconds calls
        // below count scaled time and would never finish at a time scale of 0.
        if (pauseMenu)
        {
            if (pauseMenu.settingsMenu.visible)
            {
                pauseMenu.settingsMenu.Hide(true);
            }
            pauseMenu.Hide(false);
            SetTimeScale(1);
        }

        if (UISketchbook.instance && UISketchbook.instance.visible)
        {
            UISketchbook.instance.Hide(true);
            SetTimeScale(1);
        }

        // With a camera present, it waits at least one second and then keeps waiting in one-second
        // steps while a cutscene runs. Without a camera, it waits two seconds.
        if (MainCamera.instance)
        {
            yield return new WaitForSeconds(1);
            while (MainCamera.instance.inCutscene)
            {
                yield return new WaitForSeconds(1);
            }
        }
        else
        {
            yield return new WaitForSeconds(2);
        }
        
        
        ShowRecieveDrawing(SharingService.instance.drawing);
    }
    
     IEnumerator SlowTime()
     {
         // The half second counts scaled time. If SetTimeScale(1) clears _needSlow in the
         // meantime, or the camera prevents drawing, _slowed is not set here.
         _needSlow = true;
         
         yield return new WaitForSeconds(0.5f);
         
         if (!MainCamera.instance.preventDrawing && _needSlow)
         {
             _slowed = true;
         }
     }

     public void ShowSpinner()
     {
         if (spinner)
         {
             spinner.SetActive(true);
         }
         else
         {
             Debug.LogError("WARNING: No Spinner in GameScreen");
         }
         
     }
     
     public void HideSpinner()
     {
         if (spinner)
         {
             spinner.SetActive(false);
         }
         else
         {
             Debug.LogError("WARNING: No Spinner in GameScreen");
         }
         
     }
     
     public void SetTimeScale(float newTimeScale)
     {
         // Only an exact 1 clears both slow flags. Any other value, including 0, leaves them in
         // place, so easing can resume once time runs again.
         if (newTimeScale == 1)
         {
             _slowed = false;
             _needSlow = false;
         }
         
         Time.timeScale = newTimeScale;
     }

     private void OnDestroy()
     {
         // Clearing the static reference makes other code's instance checks fail once this screen
         // is gone.
         instance = null;
     }

     public void WaitShowColorBuddyPopup()
     {
         StartCoroutine(WaitShowColorBuddyCoroutine());
     }
     
     private IEnumerator WaitShowColorBuddyCoroutine()
     {
         // This is a scaled wait, so the popup is held back while time is frozen.
         yield return new WaitForSeconds(0.75f);
         
         instance.firstColorPopup.Show();
     }

     public void SkipCutscene()
     {
         // Both the camera and the skip button must exist; the button is hidden straight after the
         // skip.
         MainCamera.instance.SkipCutscene();
         HideSkipCutscenButton();
     }

     public void ShowSkipCutscenButton(float delay)
     {
         StartCoroutine(WaitShowSkipCutscene(delay));
     }

     IEnumerator WaitShowSkipCutscene(float delay)
     {
         // The total delay is 0.5 plus delay seconds of scaled time, for example 2.5 seconds for a
         // delay of 2.
         yield return new WaitForSeconds(0.5f);

         yield return new WaitForSeconds(delay);
         
         skipCutsceneButton.gameObject.SetActive(true);
     }

     public void HideSkipCutscenButton()
     {
         if (skipCutsceneButton)
         {
             skipCutsceneButton.gameObject.SetActive(false);
         }
     }

     public void ShowShareExplaination(DrawingType drawingType, int index)
     {
         // Runs only when the drop-down is assigned. It clears hasShared, marks sharing as
         // explained and saves, then records which drawing the explanation refers to before
         // showing it.
         if (explainShareDropDown)
         {
             SaveGameManager.instance.saveData.hasShared = false;
             SaveGameManager.instance.saveData.sharingExplained = true;
             SaveGameManager.instance.SaveGameData();
             explainShareDropDown.drawingIndex = index;
             explainShareDropDown.drawingType = drawingType;
             StartCoroutine(WaitShowShareExplanation());
         }
     }

     public IEnumerator FirstTimeShare()
     {
         // Marks sharing as done and saves at once, before the four-second scaled wait.
         SaveGameManager.instance.saveData.hasShared = true;
         SaveGameManager.instance.SaveGameData();
         yield return new WaitForSeconds(4);
         
         // Starts from every dev stickman name and removes each collected one. Collected names
         // that are not in the list are ignored, and Remove drops only the first match.
         List<string> notCollected = new List<string>(Constants.DevStickmen);

         for (int i = 0; i < SaveGameManager.instance.saveData.collectedSecretStickmen.Count; i++)
         {
             notCollected.Remove(SaveGameManager.instance.saveData.collectedSecretStickmen[i]);
         }

         // Ends quietly when every dev stickman is already collected.
         if (notCollected.Count == 0)
         {
             yield break;
         }

         // The integer Random.Range excludes its upper bound, so with two names left the index is
         // 0 or 1.
         string dataName = notCollected[Random.Range(0, notCollected.Count)];

         // Loads the chosen stickman's JSON from the asset bundle under DevStickmenData and names
         // the drawing after its file key, overwriting any name from the JSON.
         string dataString = AssetBundleManager.Load<TextAsset>("DevStickmenData/" + dataName).text;

         DrawingData data = JsonConvert.DeserializeObject<DrawingData>(dataString);
         data.name = dataName;
         
         // Passed as a dev drawing, so the intro check is bypassed, with the share reward flag
         // set.
         ShowRecieveDrawing(data, true, true);
     }

     public void GiveSecretStickman(TextAsset file)
     {
         // Deserializes the file and offers the drawing only when its name is not yet in the
         // collected list, so a repeat gift is ignored.
         DrawingData data = JsonConvert.DeserializeObject<DrawingData>(file.text);

         if (!SaveGameManager.instance.saveData.collectedSecretStickmen.Contains(data.name))
         {
             ShowRecieveDrawing(data,true);
         }
     }
     
     public IEnumerator WaitShowShareExplanation()
     {
         // Counts unscaled time, so the 0.75-second delay passes even while the time scale is 0.
         float timer = 0;
         while (timer < 0.75f)
         {
             timer += Time.unscaledDeltaTime;
             yield return null;
         }
         
         explainShareDropDown.Show();
     }

     public void ShowErrorPopup()
     {
         // The sketchbook object is switched off while the error popup shows, and HideErrorPopup
         // switches it back on.
         if (UISketchbook.instance)
         {
             UISketchbook.instance.gameObject.SetActive(false);
         }

         if (errorPopup)
         {
             errorPopup.SetActive(true);
         }
     }
     
     public void HideErrorPopup()
     {
         if (UISketchbook.instance)
         {
             UISketchbook.instance.gameObject.SetActive(true);
         }
         
         if (errorPopup)
         {
             errorPopup.SetActive(false);
         }
     }

     public void WhiteFlash(float fadeIn=1, float whiteTime=1, float fadeOut=1)
     {
         // The timings are copied onto the flash component before it is triggered; nothing happens
         // if Awake found no UIWhiteFlash child.
         if (_whiteFlash)
         {
             _whiteFlash.fadeInTime = fadeIn;
             _whiteFlash.whiteTime = whiteTime;
             _whiteFlash.fadeOutTime = fadeOut;
             _whiteFlash.Flash();
         }
     }

     public void OnApplicationPause(bool pause)
     {
         // Acts only when time is running and no cutscene is playing. It cancels any drawing in
         // progress and opens the pause menu, unless the death menu is showing.
         if (pauseMenu && Time.timeScale != 0)
         {
             if (!MainCamera.instance || !MainCamera.instance.inCutscene)
             {
                 if (DrawingManager.instance && DrawingManager.instance.currentDrawing)
                 {
                     DrawingManager.instance.CancelCurrentDrawing(this.gameObject);
                 }

                 if (!deathMenu || !deathMenu.visible)
                 {
                     ShowPauseMenu();
                 }
             }
         }
     }

     public void ShowSnapModePause()
     {
         // Shows the snap-mode panel and, under the same time and cutscene conditions as
         // OnApplicationPause, opens the pause menu. No drawing is cancelled here.
         if (snapModePause)
         {
             snapModePause.gameObject.SetActive(true);
             if (pauseMenu && Time.timeScale != 0)
             {
                 if (!MainCamera.instance || !MainCamera.instance.inCutscene)
                 {
                     ShowPauseMenu();
                 }
             }
         }
     }

     public void HideSnapModePause()
     {
         if (snapModePause)
         {
             snapModePause.gameObject.SetActive(false);
         }
     }
     
     public void Hint()
     {
         FileService.instance.OpenUrl("http://community.sketchgame.example/");              
     }
}
