/*
 * Freezes game time while the Steam overlay is open and restores the previous time scale when it
 * closes. It listens only if Steam initialized.
 */
using UnityEngine;
using Steamworks;

public class SteamPause : MonoBehaviour {
	protected Callback<GameOverlayActivated_t> m_GameOverlayActivated;

	private float _lastTimeScale;

	void Start () {
		if(SteamManager.Initialized) {
			m_GameOverlayActivated = Callback<GameOverlayActivated_t>.Create(OnGameOverlayActivated);
		}
	}

	private void OnGameOverlayActivated(GameOverlayActivated_t pCallback) {
		if(pCallback.m_bActive != 0) {
			// The scale is saved before freezing, so a slowed scale such as 0.5 comes back
			// unchanged.
			_lastTimeScale = Time.timeScale;
			Time.timeScale = 0f;
		} else {
			Time.timeScale = _lastTimeScale;
		}
	}
}
