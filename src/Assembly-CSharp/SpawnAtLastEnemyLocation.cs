/*
 * Watches a list of enemies and records where the last one is while it dies. When the list
 * empties, it flies spawningObject from that spot toward the player, arcing, spinning once and
 * growing to unit scale over 0.5 s.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public class SpawnAtLastEnemyLocation : MonoBehaviour
{
	public List<Enemy> enemies;
	public Transform spawningObject;
	public AnimationCurve spawnPathCurve;
	private void Start()
	{
		// With an empty list it only logs, and nothing ever spawns.
		if (enemies.Count > 0)
		{
			StartCoroutine(CheckForLastEnemyDeath());
		}
		else
		{
			Debug.Log("No enemies to track!");
		}
	}

	private IEnumerator CheckForLastEnemyDeath()
	{
		int enemyCount = enemies.Count;
		Vector3 lastEnemyPosition = Vector3.zero;
		while (enemyCount > 0)
		{
			foreach (Enemy enemy in enemies)
			{
				// Removing inside foreach needs the break, or the enumerator would throw, so at
				// most one destroyed enemy is dropped per frame.
				if (enemy == null)
				{
					enemies.Remove(enemy);
					break;
				}
			}
			
			enemyCount = enemies.Count;
			// The position updates each frame while the sole remaining enemy is Dying. If that is
			// never seen, the spawn starts at the world origin.
			if (enemyCount == 1 && enemies[0].currentAction == CreatureAction.Dying)
			{
				lastEnemyPosition = enemies[0].transform.position;
			}
			yield return new WaitForEndOfFrame();
		}
		if (spawningObject)
		{
			StartCoroutine(SpawnObject(lastEnemyPosition));
		}
	}

	private IEnumerator SpawnObject(Vector3 startPos)
	{
		yield return new WaitForSeconds(0.5f);//wait before spawning stuff
		Vector3 delta = Player.instance.transform.position - startPos;
		Vector3 endPos;
		// The end point is the player if they are within 6 units, otherwise 6 units toward them. A
		// player 10 units away gives a point 6 along that line.
		if (delta.magnitude < 6f)
		{
			endPos = Player.instance.transform.position;
		}
		else
		{
			endPos = startPos + (delta.normalized * 6f);
		}
		
		spawningObject.position = startPos;
		spawningObject.gameObject.SetActive(true);
		float lerpTime = .5f;
		float currentLerpTime = 0f;
		float curveMagnitude = 1000;
		float startRotation = 0f;
		float endRotation = 360f;
		Vector3 startScale = spawningObject.localScale;
		Vector3 endScale = Vector3.one;
		// perc hits 1 after 0.5 s, which makes the scale exactly one and ends the loop.
		while (spawningObject.localScale != endScale)
		{
			currentLerpTime += Time.deltaTime;
			if (currentLerpTime > lerpTime)
			{
				currentLerpTime = lerpTime;
			}
			float perc = currentLerpTime / lerpTime;
			float rot = Mathf.Lerp(startRotation, endRotation, perc);
			// The height goal is curve(perc)·1000, so the curve's values must be small, and the
			// object ends at curve(1)·1000.
			spawningObject.position = Vector3.Lerp(startPos, new Vector3(endPos.x, spawnPathCurve.Evaluate(perc) * curveMagnitude, endPos.z), perc);
			spawningObject.rotation = Quaternion.Euler(0f,0f,rot);
			spawningObject.localScale = Vector3.Lerp(startScale, endScale, perc);
			yield return new WaitForEndOfFrame();
		}
	}
}
