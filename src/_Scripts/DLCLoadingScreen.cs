/*
 * Loads downloadable content from asset bundles under StreamingAssets while filling a progress
 * slider, and turns the screen into a retry-or-back prompt on failure. LoadBundle holds the slider
 * near empty for a second. It then waits on the manifest load for the first half of the slider and
 * on DLCManager's dungeon load for the rest, checking each for an error once done. TryLoad
 * restarts the whole sequence, so it also serves as the retry action.
 */
using UnityEngine;
using System.Collections;
using AssetBundles;

public class DLCLoadingScreen : MonoBehaviour {

	public UISlider slider;
	public UILabel bigLabel;
	public UILabel label;

	public TweenScale retryButton;
	public TweenScale backButton;

	// Use this for initialization
	void Start () {
		AssetBundleManager.SetSourceAssetBundleURL("file://" + Application.streamingAssetsPath + "/AssetBundles/");
		TryLoad();
	}

	public void TryLoad() {
		StartCoroutine(LoadBundle());
	}

	IEnumerator LoadBundle() {
		retryButton.gameObject.SetActive(false);
		backButton.gameObject.SetActive(false);
		bigLabel.text = Localization.Get("Loading").ToUpperInvariant();
		label.text = Localization.Get("Downloading").ToUpperInvariant();
		float timer = 0;
		while(timer < 1) {
			// Unscaled time keeps this pause running even when the time scale is zero.
			timer += Time.unscaledDeltaTime;
			slider.value = 0.01f;
			slider.ForceUpdate();
			yield return null;
		}

		bool finished = false;
		string error = string.Empty;
		AssetBundleLoadManifestOperation request = AssetBundleManager.Initialize ();
		StartCoroutine(request);
		while(!finished) {
			finished = request.IsDone();
			if(finished) {
				AssetBundleManager.GetLoadedAssetBundle(Utility.GetPlatformName(),out error);
				if(!string.IsNullOrEmpty(error)) {
					// The coroutine ends here, leaving the prompt up until TryLoad or Back is
					// used.
					ErrorRetry(error); yield break;
				}
			}
			yield return null;
			// Example: manifest progress 0.6 shows as 0.3 on the slider.
			slider.value = request.progress * 0.5f;
		}
		AssetBundleLoadOperation enterDungeon = DLCManager.instance.EnterDungeon();
		finished = false;
		error = string.Empty;
		while(!finished) {
			finished = enterDungeon.IsDone();
			if(finished) {
				AssetBundleManager.GetLoadedAssetBundle("drawnbelow-bundle",out error);
				if(!string.IsNullOrEmpty(error)) {
					ErrorRetry(error); yield break;
				}
			}
			yield return null;
			// Example: dungeon progress 0.4 shows as 0.9 on the slider.
			slider.value = 0.5f + enterDungeon.progress;

		}
	}

	public void ErrorRetry(string error) {
		bigLabel.text = Localization.Get("Sorry").ToUpperInvariant();
		label.text = Localization.Get("SomethingWentWrong").ToUpperInvariant();
		Debug.Log(error.ToString());
		retryButton.gameObject.SetActive(true);
		retryButton.ResetToBeginning();
		retryButton.PlayForward();
		backButton.gameObject.SetActive(true);
		backButton.ResetToBeginning();
		backButton.PlayForward();
	}

	public void Back() {
		StartCoroutine(WaitToLoadTitleScreen());
	}

	public IEnumerator WaitToLoadTitleScreen() {
		yield return new WaitForSeconds(0.3f);
		SceneLoader.Load("TitleScreen");
	}
}
