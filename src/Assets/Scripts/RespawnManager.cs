/*
 * Scene singleton that tracks the active checkpoint, starting from the PlayerSpawn-tagged object.
 * Respawn places the player above that checkpoint and replays its level reload, background colour
 * and music queue changes. With no checkpoint set, Respawn reloads the scene instead.
 */
using UnityEngine;

public class RespawnManager : MonoBehaviour
{
	public static RespawnManager instance;

	public Checkpoint activeCheckpoint;

	/// <summary>
	/// Raises the spawn point 7 units, so a checkpoint at (10, 0, 5) spawns the player at (10, 7,
	/// 5).
	/// </summary>
	private Vector3 _spawnOffset = new Vector3(0f, 7f, 0f);

	private void Awake()
	{
		// Set in Awake so other objects can reach the manager from their own Start.
		instance = this;
	}

	private void Start()
	{
		activeCheckpoint = GameObject.FindGameObjectWithTag("PlayerSpawn").GetComponent<Checkpoint>();
	}

	public void Respawn()
	{
		if (activeCheckpoint)
		{
			Player.instance.Respawn(activeCheckpoint.transform.position + _spawnOffset);
			if (activeCheckpoint.levelReload)
			{
				activeCheckpoint.levelReload.LoadLevel();
			}
			if (activeCheckpoint.changeBackgroundColor)
			{
				MainCamera.instance.SetBackgroundColor(activeCheckpoint.newBackgroundColor);
			}
			// Music queued on respawn is applied before the dequeue list is processed.
			for (int i = 0; i < activeCheckpoint.queueOnRespawn.Length; i++)
			{
				MusicController.instance.QueueMusic(activeCheckpoint.queueOnRespawn[i]);
			}
			for (int j = 0; j < activeCheckpoint.dequeueOnRespawn.Length; j++)
			{
				MusicController.instance.DequeueMusic(activeCheckpoint.dequeueOnRespawn[j]);
			}
		}
		else
		{
			SceneLoader.Reload();
		}
	}
}
