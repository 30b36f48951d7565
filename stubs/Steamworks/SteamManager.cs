// Stand-in for Steamworks.NET's example SteamManager MonoBehaviour: Steam is always up; the object lives on across scenes.
public class SteamManager : UnityEngine.MonoBehaviour
{
	public static bool Initialized => true;
	void Awake() => DontDestroyOnLoad(gameObject);
}
