// Stand-in for Steamworks.NET's example SteamManager MonoBehaviour: Steam is always up.
public class SteamManager : UnityEngine.MonoBehaviour
{
	public static bool Initialized => true;
}
