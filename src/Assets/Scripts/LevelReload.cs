using UnityEngine;

// Reloads the current level through the loading screen (a checkpoint's respawn that restarts the level).
public class LevelReload : MonoBehaviour {
	public void LoadLevel() {
		SceneLoader.Reload();
	}
}
