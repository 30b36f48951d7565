using UnityEngine;

// Root of the Drawn Below core objects: kept across room loads (DungeonCore is reloaded for every room), one at a time,
// until DLCManager destroys it on leaving the DLC.
public class CoreLoader : MonoBehaviour {
	static CoreLoader _current;

	void Awake() {
		if (_current && _current != this) {
			Destroy(gameObject);
			return;
		}
		_current = this;
		DontDestroyOnLoad(gameObject);
	}
}
