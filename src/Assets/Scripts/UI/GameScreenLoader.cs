using UnityEngine;

// Sits where the level's HUD belongs and brings in the GameScreen, which parents itself beside the loader.
public class GameScreenLoader : MonoBehaviour {
	public static GameScreenLoader instance;

	public GameObject gameScreenPrefab;

	void Awake() {
		instance = this;
		if (gameScreenPrefab && !GameScreen.instance) Instantiate(gameScreenPrefab);
	}

	void OnDestroy() {
		if (instance == this) instance = null;
	}
}
