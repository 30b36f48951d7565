/*
 * Opens the game's social page. On iPhone it tries the app link first and falls back to the web
 * address when OpenUrl returns false.
 */
using UnityEngine;

public class UIFacebookURL : MonoBehaviour
{
    public void OpenFacebook()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (!FileService.instance.OpenUrl("fb://profile/YOUR_FACEBOOK_PAGE_ID"))
            {
                FileService.instance.OpenUrl("http://www.facebook.com/ExampleGamePage");
            }
        }
        else
        {
            FileService.instance.OpenUrl("http://www.facebook.com/ExampleGamePage");
        }
    }
}
