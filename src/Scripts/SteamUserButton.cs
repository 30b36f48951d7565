/*
 * Shown for one Steam friend. Share sends that friend a game invite carrying shareString as its
 * connect string.
 */
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

public class SteamUserButton : MonoBehaviour {
	public Text userName;
	public RectTransform rectTransform;
	public Button button;
	public RawImage avatar;

	[HideInInspector]
	public CSteamID id;
	public string shareString;

	public void Share() {
		SteamFriends.InviteUserToGame(id, shareString);
	}
}
