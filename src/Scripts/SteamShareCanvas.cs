/*
 * A singleton share dialog that lists the user's immediate Steam friends as buttons, with name,
 * avatar and the share string. Show fills the list and shows a spinner. Clicking a friend switches
 * to the success panel, while ShareLink opens the URL in a browser instead and closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using Steamworks;

public class SteamShareCanvas : MonoBehaviour {
	public static SteamShareCanvas instance;
	public Text shareLink;
	public Image sharePanel;
	public Image successPanel;
	public ScrollRect scrollRect;
	public VerticalLayoutGroup content;

	public SteamUserButton buttonPrefab;
	public List<SteamUserButton> buttons;

	string _shareString;
	string _shareUrl;

	/// <summary>
	/// Registers the instance and starts hidden until Show is called.
	/// </summary>
	public void Awake() {
		instance = this;
		gameObject.SetActive(false);
	}

	public void Show(string shareString, string shareUrl) {
		_shareString = shareString;
		_shareUrl = shareUrl;
		sharePanel.gameObject.SetActive(true);
		successPanel.gameObject.SetActive(false);
		gameObject.SetActive(true);
		Popuplate();
		StartCoroutine(WaitShowSpinner());
	}

	public IEnumerator WaitShowSpinner() {
		// The spinner waits for the end of the frame, after the canvas has been activated and laid
		// out.
		yield return new WaitForEndOfFrame();
		GameScreen.instance.ShowSpinner();
	}

	public void Hide() {
		GameScreen.instance.HideSpinner();
		gameObject.SetActive(false);
	}

	public void Success() {
		sharePanel.gameObject.SetActive(false);
		successPanel.gameObject.SetActive(true);
	}

	public void Popuplate() {
		// Old buttons are destroyed first, so repeated Shows do not pile up entries.
		foreach(SteamUserButton sub in buttons) {
			Destroy(sub.gameObject);
		}
		buttons.Clear();

		int friendCount = SteamFriends.GetFriendCount(EFriendFlags.k_EFriendFlagImmediate);
		Debug.Log("Listing " + friendCount + " Friends.");

		RectTransform contentRT = content.GetComponent<RectTransform>();
		// The height starts from the padding plus one spacing. Each button adds its height and one
		// more spacing. With spacing 10, padding 5 and 5, and three buttons 80 high: 20 + 3 × 90 =
		// 290.
		float bonusHeight = content.spacing + content.padding.top + content.padding.bottom;

		for(int i=0; i<friendCount; i++) {
			CSteamID friendSteamId = SteamFriends.GetFriendByIndex(i, EFriendFlags.k_EFriendFlagImmediate);
			string friendName = SteamFriends.GetFriendPersonaName(friendSteamId);
			SteamUserButton sub = Instantiate<SteamUserButton>(buttonPrefab);
			sub.id = friendSteamId;
			sub.userName.text = friendName;
			sub.shareString = _shareString;
			sub.rectTransform.SetParent(content.transform);
			sub.button.onClick.AddListener(Success);
			sub.avatar.texture = GetFriendAvatar(friendSteamId);
			bonusHeight += sub.rectTransform.sizeDelta.y + content.spacing;
			buttons.Add(sub);
			// After parenting, the scale is reset to one so the canvas scale does not shrink the
			// button.
			sub.transform.localScale = Vector3.one;
		}

		contentRT.sizeDelta = new Vector2(contentRT.sizeDelta.x, bonusHeight);
		scrollRect.Rebuild(CanvasUpdate.LatePreRender);
	}

	public Texture2D GetFriendAvatar(CSteamID friendID) {
		int imageID = SteamFriends.GetSmallFriendAvatar(friendID);

		uint width, height;
		bool ret = SteamUtils.GetImageSize(imageID, out width, out height);

		if(ret && width > 0 && height > 0) {
			// RGBA uses four bytes per pixel, so a 32 × 32 avatar needs 4096 bytes. The method
			// returns null when the size or pixel query fails.
			byte[] imageData = new byte[width * height * 4];
			ret = SteamUtils.GetImageRGBA(imageID, imageData, (int)(width * height * 4));
			if(ret) {
				Texture2D texture = new Texture2D((int)width, (int)height, TextureFormat.RGBA32, false, true);
				texture.LoadRawTextureData(imageData);
				texture.Apply();
				return texture;
			}
		}
		return null;
	}

	public void ShareLink() {
		Application.OpenURL(_shareUrl);
		Hide();
	}
}
