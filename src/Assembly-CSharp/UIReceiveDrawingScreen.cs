/*
 * A modal panel that shows a received drawing and lets the player add it to the sketchbook or
 * decline it. Show pauses the game through GameScreen, fills the labels and preview, and slides
 * the panel in. Confirm records secret drawings, saves the drawing to the first free slot, and
 * then either opens the sketchbook at that slot or, before the sketchbook is collected, switches
 * to a waiting message. Hide plays the tween in reverse, and TweenFinished deactivates the object
 * once that reverse tween ends.
 */
using UnityEngine;

public class UIReceiveDrawingScreen : MonoBehaviour {
    /// <summary>
    /// Static handle set in Awake and cleared in OnDestroy, so other code can reach the single live
    /// screen.
    /// </summary>
    public static UIReceiveDrawingScreen instance;

    public UILabel headerLabel;
    public UILabel confirmLabel;
    public UISprite background;
    public AudioClip heySound;

    public GameObject[] mainUI;
    public GameObject[] preSketchbookUI;

    private UIDrawing _uiDrawing;

    private bool _hiding;
    private TweenPosition _tweenPosition;

    private DrawingData _drawing;
    private bool _secretDrawing;

    private bool _visible = false;
    public bool visible { get { return _visible; } }


    /// <summary>
    /// Awake hooks the tween's finish callback and then deactivates the object, so the panel starts
    /// hidden and the first Show switches it on.
    /// </summary>
    void Awake()
    {
        instance = this;

        _uiDrawing = GetComponentInChildren<UIDrawing>();

        _tweenPosition = GetComponent<TweenPosition>();

        EventDelegate.Add(_tweenPosition.onFinished, TweenFinished);

        gameObject.SetActive(false);
    }

    public void Show(DrawingData drawing, bool devDrawing = false, bool shareReward = false)
    {
        _visible = true;

        // Both UI sets are reset on every Show, because PreSketchbookUIOn may have swapped them
        // during an earlier confirm.
        for (int i = 0; i < mainUI.Length; i++)
            mainUI[i].SetActive(true);
        for (int i = 0; i < preSketchbookUI.Length; i++)
            preSketchbookUI[i].SetActive(false);

        // Dev drawings get a blue background and a sound; shareReward only changes their header
        // text.
        _secretDrawing = devDrawing;
        if (_secretDrawing)
        {
            if (shareReward)
                headerLabel.text = Localization.Get("ReceivedFirstDevDrawing");
            else
                headerLabel.text = Localization.Get("ReceivedDevDrawing");
            background.spriteName = "ui_button_rectangle_blue";
            AudioSource.PlayClipAtPoint(heySound, Vector3.zero);
        }
        else
        {
            headerLabel.text = Localization.Get("ReceivedDrawing");
            background.spriteName = "ui_button_rectangle_tan";
        }

        _drawing = drawing;
        // Time is frozen while the panel is open; Confirm resumes it only when no sketchbook
        // exists, and the other exits go through GameScreen or Hide.
        if(GameScreen.instance)
            GameScreen.instance.SetTimeScale(0);

        _hiding = false;
        gameObject.SetActive(true);
        _tweenPosition.PlayForward();
        UISoundController.instance.PlayMenuShowSound();

        string temp = Localization.Get("AddToSketchbook").Replace("<DRAWINGNAME>",_drawing.name).ToUpperInvariant();
        confirmLabel.text = temp;

        _uiDrawing.LoadDrawing(_drawing);
    }

    public void Confirm()
    {
        // The secret drawing's name is added to the collected list only once, so repeated confirms
        // of the same drawing add no duplicates.
        if (_secretDrawing && ! SaveGameManager.instance.saveData.collectedSecretStickmen.Contains(_drawing.name))
            SaveGameManager.instance.saveData.collectedSecretStickmen.Add(_drawing.name);


        short savedIndex = SaveGameManager.instance.SaveDrawingToFirstAvailable(_drawing);
        // Until the sketchbook is collected, only a non-secret stickman collects it; any other
        // drawing is still saved, but the panel switches to the waiting message and stays open.
        if (!SaveGameManager.instance.saveData.sketchbookCollected)
        {
            if (_drawing.type == DrawingType.Stickman && !_secretDrawing)
                SaveGameManager.instance.saveData.sketchbookCollected = true;
            else
            {
                PreSketchbookUIOn();
                return;
            }
        }

        Hide();
        // Show the drawing that was just received!
        if (GameScreen.instance)
        {
            if (UISketchbook.instance)
            {
                if (!SaveGameManager.instance.saveData.sketchbookTutorialShown && _drawing.type == DrawingType.Stickman)
                {
                    SaveGameManager.instance.saveData.selectedStickman = savedIndex;
                    SaveGameManager.instance.saveData.selectedSketchbookTab = _drawing.type;
                    GameScreen.instance.ShowSketchbookTutorial();
                }
                else
                {
                    // Entries are grouped eight to a page, so the integer division turns a saved
                    // slot such as 19 into page 2.
                    GameScreen.instance.ShowSketchbookAtTab(_drawing.type, (int)Mathf.Floor(savedIndex / 8));
                }
            }
            else
            {
                // With no sketchbook to show, the game is simply unpaused.
                GameScreen.instance.SetTimeScale(1);
            }
        }
    }

    public void Decline()
    {
        if (GameScreen.instance)
        {
            GameScreen.instance.ShowGameUI();
        }
        else
        {
            Hide();
        }
    }

    public void PreSketchbookUIOn()
    {
        for (int i = 0; i < mainUI.Length; i++)
            mainUI[i].SetActive(false);
        for (int i = 0; i < preSketchbookUI.Length; i++)
            preSketchbookUI[i].SetActive(true);

        headerLabel.text = Localization.Get("DrawingAdded").Replace("<DRAWINGNAME>", _drawing.name).ToUpperInvariant();
        confirmLabel.text = Localization.Get("WaitSketchbook").ToUpperInvariant();
    }

    public void ClosePresketchbookUI()
    {
        if (GameScreen.instance)
        {
            GameScreen.instance.ShowGameUI();
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// Deactivation happens only at the end of a reverse tween; the end of a forward tween leaves
    /// the panel showing.
    /// </summary>
    public void TweenFinished()
    {
        if (_hiding)
        {
            _visible = false;
            _hiding = false;
            gameObject.SetActive(false);
        }
    }

    public void Hide()
    {
        // The guard makes repeated Hide calls start the reverse tween only once.
        if (!_hiding)
        {
            _hiding = true;
            // The hide sound plays only when the panel is more than halfway in, so a panel that
            // has barely appeared closes silently.
            if (_tweenPosition.tweenFactor > 0.5f)
                UISoundController.instance.PlayMenuHideSound();

            _tweenPosition.PlayReverse();
        }
    }

    void OnDestroy()
    {
        instance = null;
    }
}
