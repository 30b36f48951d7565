using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TransitionBlack : MonoBehaviour {
	public static TransitionBlack instance;

	public Image image;
	public float fadeTime = 0.5f;

	void Awake() {
		if (!instance) instance = this;
		if (!image) image = GetComponent<Image>();
	}

	public IEnumerator FadeToBlack() {
		return Fade(1f);
	}

	public IEnumerator FadeFromBlack() {
		return Fade(0f);
	}

	IEnumerator Fade(float alpha) {
		image.CrossFadeAlpha(alpha, fadeTime, true);
		for (float t = 0f; t < fadeTime; t += Time.unscaledDeltaTime) yield return null;
	}

	void OnDestroy() {
		if (instance == this) instance = null;
	}
}
