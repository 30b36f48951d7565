/*
 * Base for title-screen menus that slide in and out with a TweenPosition. Show activates the
 * object and plays the tween forward, and Hide plays it backwards once. TweenFinished then
 * deactivates the object and reports to TitleScreenManager if one exists; visible stays true from
 * Show until the hide completes. Show and hide sounds play only past the half-open mark, and the
 * hide sound plays half a second late.
 */
using UnityEngine;

public class UITitleScreenDropDown : MonoBehaviour
{
    public bool visible;

    protected bool _hiding;
    protected TweenPosition _tweenPosition;

    /// <summary>
    /// Hooks TweenFinished to the tween's onFinished, so every completed tween reaches it, and
    /// starts the menu hidden. Subclasses that override Awake must call this.
    /// </summary>
    protected virtual void Awake()
    {
        gameObject.SetActive(false);
        _tweenPosition = GetComponent<TweenPosition>();
        EventDelegate.Add(_tweenPosition.onFinished, TweenFinished);
    }

    public virtual void Show()
    {
        visible = true;
        if (TitleScreenManager.instance)
        {
            TitleScreenManager.instance.OnMenuShow();
        }
        _hiding = false;
        gameObject.SetActive(true);
        if (_tweenPosition.tweenFactor < 0.5f)
        {
            UISoundController.instance.PlayMenuShowSound();
        }
        _tweenPosition.PlayForward();
    }

    public virtual void Hide()
    {
        if (!_hiding)
        {
            _hiding = true;
            if (_tweenPosition.tweenFactor > 0.5f)
            {
                UISoundController.instance.PlayMenuHideSound(.5f);
            }
            _tweenPosition.PlayReverse();
        }
    }

    public virtual void TweenFinished()
    {
        if (_hiding)
        {
            _hiding = false;
            gameObject.SetActive(false);
            if (TitleScreenManager.instance)
            {
                TitleScreenManager.instance.OnMenuHide();
            }
            visible = false;
        }
    }

    protected virtual void OnBackButton()
    {
        Hide();
    }
}
