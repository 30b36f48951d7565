using System.Collections;
using UnityEngine;

public class Letterbox : MonoBehaviour {
	public static Letterbox instance;

	[Tooltip("Bars that slide in (forward) and out (reverse)")]
	public UITweener[] bars = new UITweener[0];
	[Tooltip("Full-screen black for fades")]
	public UIWidget black;
	public float fadeTime = 0.5f;
	[Tooltip("Off: the level opens in a cinematic, with the bars shown and the game UI hidden")]
	public bool startHidden = true;
	public bool visible;

	bool _uiHidden;

	void Awake() {
		instance = this;
	}

	void Start() {
		visible = !startHidden;
		foreach (UITweener bar in bars) {
			bar.tweenFactor = visible ? 1f : 0f;
			bar.enabled = false;
		}
		if (black) black.alpha = 0f;
		if (visible && GameScreen.instance) {
			GameScreen.instance.StartHidden();
			_uiHidden = true;
		}
	}

	public void Show() {
		if (visible) return;
		visible = true;
		foreach (UITweener bar in bars) bar.PlayForward();
		if (GameScreen.instance) GameScreen.instance.HideGameUI();
	}

	public void Hide() {
		if (!visible) return;
		visible = false;
		foreach (UITweener bar in bars) bar.PlayReverse();
		if (!GameScreen.instance) return;
		if (_uiHidden) GameScreen.instance.EnableUI();
		_uiHidden = false;
		GameScreen.instance.ShowGameUI();
	}

	public void FadeToBlack() {
		Fade(1f);
	}

	public void FadeFromBlack() {
		Fade(0f);
	}

	void Fade(float alpha) {
		if (!black) return;
		StopAllCoroutines();
		if (MainCamera.instance && MainCamera.instance.skippingCutscene) black.alpha = alpha;
		else StartCoroutine(FadeTo(alpha));
	}

	IEnumerator FadeTo(float alpha) {
		float from = black.alpha;
		for (float t = 0f; t < fadeTime; t += Time.unscaledDeltaTime) {
			black.alpha = Mathf.Lerp(from, alpha, t / fadeTime);
			yield return null;
		}
		black.alpha = alpha;
	}

	void OnDestroy() {
		if (instance == this) instance = null;
	}
}
