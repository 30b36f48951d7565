/*
 * Builds a horizontal, scrolling row of color buttons and keeps the centered button in step with
 * the drawing color. Start splits the colors with SetCollected and spawns one button per color,
 * collected colors first, each spaced one prefab width apart. It then caches the buttons so Update
 * can scale each one by its distance from the center marker. When a button is centered and ready
 * is set, OnCenter either applies its color to the drawing and thickness panels or shows a hint
 * for an uncollected color. Refresh reuses the existing buttons and reassigns their colors in the
 * new order.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColorPicker : MonoBehaviour {

    /// <summary>
    /// Static reference assigned in Awake, so the last picker to wake is the one stored.
    /// </summary>
    public static ColorPicker instance;

    public GameObject colorButtonPrefab;
    public Transform center;

    public UILabel buddyLabel;

    private UIWrapContent _wrapContent;
    private ThicknessButtonPanel _thicknessButtonPanel;
    private UICenterOnChild _centerOnChild;
    private UIColorButton[] _colorButtons;

    /// <summary>
    /// Horizontal spacing between buttons, read from the prefab's UIWidget width in Awake so Start
    /// can use it before any button exists.
    /// </summary>
    private float _buttonWidth;

    /// <summary>
    /// Color of the button last centered while ready; CheckColor compares the drawing color against
    /// it to decide whether to recenter.
    /// </summary>
    private Color highlightedColor;

    private List<EpicColor> collected;
    private List<EpicColor> notCollected;

    [HideInInspector]
    public bool ready = false;

    private void Awake() {
        instance = this;

        _thicknessButtonPanel = FindObjectOfType<ThicknessButtonPanel>();

        _buttonWidth = colorButtonPrefab.GetComponent<UIWidget>().width;

        _wrapContent = GetComponent<UIWrapContent>();
        _centerOnChild = GetComponent<UICenterOnChild>();
    }

    private void Start() {
        // Subscribed before the buttons are made, so centering triggered by WrapContent or
        // CheckColor later in Start can reach OnCenter.
        _centerOnChild.onCenter += OnCenter;

        SetCollected();

        int counter = 0;

        foreach (EpicColor epicColor in collected) {
            //Create new button
            GameObject newButton = NGUITools.AddChild(gameObject, colorButtonPrefab);
            newButton.tag = tag;
            // Button i sits at x = i * width, so with 100-wide buttons the third button sits at
            // 200.
            newButton.transform.localPosition = new Vector3(counter * _buttonWidth, 0f, 0f);

            UIColorButton button = newButton.GetComponent<UIColorButton>();

            button.Setup(epicColor, true);

            counter++;
        }

        foreach (EpicColor epicColor in notCollected) {
            //Create new button
            GameObject newButton = NGUITools.AddChild(gameObject, colorButtonPrefab);
            newButton.tag = tag;
            // counter carries on from the collected loop, so uncollected buttons continue the row
            // after the collected ones.
            newButton.transform.localPosition = new Vector3(counter * _buttonWidth, 0f, 0f);

            UIColorButton button = newButton.GetComponent<UIColorButton>();

            button.Setup(epicColor, false);

            counter++;
        }

        // Refresh maps colors onto this array by index, assuming it holds one button per color in
        // creation order.
        _colorButtons = GetComponentsInChildren<UIColorButton>();

        _wrapContent.SortBasedOnScrollMovement();
        _wrapContent.WrapContent();

        // Centers the button that matches the current drawing color, unless that color is already
        // highlighted.
        CheckColor();
    }

    /// <summary>
    /// Puts a color in collected if it is a starting color or is recorded in the save data, and in
    /// notCollected otherwise; both lists keep the AvailableColors order.
    /// </summary>
    public void SetCollected() {
        collected = new List<EpicColor>();
        notCollected = new List<EpicColor>();

        foreach (EpicColor epicColor in EpicColors.AvailableColors) {
            if (EpicColors.StartingColors.Contains(epicColor)) {
                collected.Add(epicColor);
            }else if (SaveGameManager.instance.saveData.collectedColorBuddies.Contains(epicColor)) {
                collected.Add(epicColor);
            } else {
                notCollected.Add(epicColor);
            }
        }
    }

    /// <summary>
    /// The first collected.Count buttons get collected colors and the rest get uncollected ones;
    /// for example, with 3 collected and 5 buttons, button 3 gets notCollected[0].
    /// </summary>
    public void Refresh() {
        int counter = 0;
        SetCollected();

        // rename the color buttons based on collected list
        foreach (UIColorButton button in _colorButtons) {
            if (counter < collected.Count) {
                button.Setup(collected[counter], true);
            } else {
                button.Setup(notCollected[counter - collected.Count], false);
            }
            counter++;
        }
    }

    private void Update() {
        if (_colorButtons != null) {
            foreach (UIColorButton thisButton in _colorButtons) {
                // Scale drops by 1 per world unit of horizontal distance and is clamped to [0.7,
                // 1]; 0.2 units away gives 0.8, and 0.3 or more gives 0.7.
                float difference = Mathf.Abs(center.position.x - thisButton.transform.position.x);
                float scale = Mathf.Clamp(1f - difference, .7f, 1f);

                thisButton.SetScale(new Vector3(scale, scale, scale));
            }
        }
    }

    private void OnCenter(GameObject centeredObject) {

        // Skips the case where nothing is centered, and skips every call made before ready is set.
        if (centeredObject && ready) {
            UIColorButton thisButton = centeredObject.GetComponent<UIColorButton>();

            highlightedColor = thisButton.color;

            if (thisButton.collected) {
                if (buddyLabel) {
                    // A single space empties the hint visually.
                    buddyLabel.text = " ";
                }

                DrawingManager.instance.SetColor(thisButton.color);
                _thicknessButtonPanel.SetColor(thisButton.color);
            } else {
                if (buddyLabel) {
                    // Inserts the name of the chapter where this color can be found into the
                    // localized hint text.
                    string colorName = Localization.Get("FindMeColorBuddy").Replace("<CHAPTER>", Constants.GetChapterFromColor(thisButton.epicColor));
                    buddyLabel.text = colorName;
                }
            }
        }
    }

    public void SelectColor(Color color) {

        _centerOnChild.enabled = false;
        _centerOnChild.enabled = true;

        // Centers on the first button whose color matches exactly; if no button matches, nothing
        // moves.
        foreach (UIColorButton button in _colorButtons) {
            if (button.color == color) {
                _centerOnChild.CenterOn(button.transform);
                break;
            }
        }
    }

    public void CheckColor() {
        if (DrawingManager.instance.selectedColor != highlightedColor) {
            SelectColor(DrawingManager.instance.selectedColor);
        }
    }
}
