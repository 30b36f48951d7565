/*
 * A drop-down prompt that asks the player to rate the game, built on the UIDropDown show and hide
 * tween flow. Show turns on a black backdrop before the base slide-in, and TweenFinished turns it
 * off only when a hide tween ends. RateNow opens a store page picked by runtime platform, then
 * marks the review complete in SaveGameManager and hides. NoThanks marks it complete without
 * opening anything, while RateLater only hides and leaves the review unmarked.
 */
using System.Collections;
using UnityEngine;

public class UIRateGame : UIDropDown
{
    public GameObject black;

    protected override void Awake()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Delay for a bit before rating the game (in case we just started it)
    /// </summary>
    public IEnumerator WaitAndShow()
    {
        yield return new WaitForSeconds(2.5f);
        Show();
    }

    public override void Show()
    {
        // The backdrop is enabled before the base tween starts, so it is already covering the
        // screen while the panel slides in.
        black.SetActive(true);
        base.Show();
    }
    public override void TweenFinished()
    {
        // The inherited _hiding flag tells the end of a hide tween apart from the end of a show
        // tween, so the backdrop stays on after the panel has finished opening.
        if (_hiding)
            black.SetActive(false);

        base.TweenFinished();
    }

    #region Button bridges
    public void RateNow()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                FileService.instance.OpenUrl("itms-apps://itunes.apple.com/app/idYOUR_APP_STORE_ID");
                break;
            case RuntimePlatform.Android:
                FileService.instance.OpenUrl("market://details?id=YOUR_ANDROID_PACKAGE_ID");
                break;
            // All three Windows Store player architectures share one branch, which then splits
            // between the phone and the desktop store review links.
            case RuntimePlatform.MetroPlayerARM:
            case RuntimePlatform.MetroPlayerX86:
            case RuntimePlatform.MetroPlayerX64:
                if (WindowsUtils.IsWindowsPhone())
                {
                    FileService.instance.OpenUrl("ms-windows-store:reviewapp?appid=YOUR_WINDOWS_PHONE_APP_ID");
                }
                else
                {
                    FileService.instance.OpenUrl("ms-windows-store:Review?PFN=YOUR_PACKAGE_FAMILY_NAME");
                }
                break;
            // Any other platform, such as the editor or a desktop build, falls back to opening a
            // web page.
            default:
                FileService.instance.OpenUrl("http://www.product-site.example/");
                break;
        }

        // The review is marked complete whichever link was opened, and before the hide tween
        // starts.
        SaveGameManager.instance.ReviewComplete();
        Hide();
    }
    public void RateLater()
    {
        Hide();
    }
    public void NoThanks()
    {
        SaveGameManager.instance.ReviewComplete();
        Hide();
    }
    #endregion
}
