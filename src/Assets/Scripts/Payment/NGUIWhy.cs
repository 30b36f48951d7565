using System.Collections;
using UnityEngine;

// Runs on the main thread what the purchase service (not a MonoBehaviour) can't: refreshing the NGUI screens once sign-in finishes.
public class NGUIWhy : MonoBehaviour {
	public static NGUIWhy instance;

	public float loginTimeout = 30f;

	void Awake() {
		instance = this;
	}

	public void WaitForLogin() {
		StopAllCoroutines();
		StartCoroutine(WaitForLoginRoutine());
	}

	IEnumerator WaitForLoginRoutine() {
		for (float t = 0f; !AchievementService.instance.isLoggedIn && t < loginTimeout; t += Time.unscaledDeltaTime) yield return null;
		if (AchievementService.instance.refreshButtonCallback != null) AchievementService.instance.refreshButtonCallback();
		if (UIPurchaseScreen.instance) UIPurchaseScreen.instance.CorrectUI();
	}

	void OnDestroy() {
		if (instance == this) instance = null;
	}
}
