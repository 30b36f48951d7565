using UnityEngine;

// Respawn point: becomes RespawnManager's active checkpoint when the player walks through it.
public class Checkpoint : MonoBehaviour {
	[Tooltip("When set, respawning here also reloads the level")]
	public LevelReload levelReload;
	public bool changeBackgroundColor;
	public Color newBackgroundColor = Color.white;
	public MusicQueue[] queueOnRespawn = new MusicQueue[0];
	public MusicQueue[] dequeueOnRespawn = new MusicQueue[0];

	void OnTriggerEnter(Collider other) {
		if (other.CompareTag("Player") && !Player.instance.isDead && RespawnManager.instance) {
			RespawnManager.instance.activeCheckpoint = this;
		}
	}
}
