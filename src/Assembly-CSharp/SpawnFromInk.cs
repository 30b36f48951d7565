/*
 * Keeps its enemy inactive until Spawn, if disableEnemy is set. Spawn activates the enemy and
 * starts its own spawn over `time` seconds. Over the same time it shrinks the ink toward zero,
 * then asks Liquids to refresh bounds and detaches the enemy from its parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public class SpawnFromInk : MonoBehaviour
{
	public Enemy enemy;
	public Transform ink;
	public float time = 2f;
	public bool disableEnemy = true;
	
	public void Start()
	{
		if (disableEnemy)
		{
			enemy.gameObject.SetActive(false);
		}
	}

	public void Spawn()
	{
		enemy.gameObject.SetActive(true);
		enemy.Spawn(time);
		StartCoroutine(ShrinkInk());
	}

	private IEnumerator ShrinkInk()
	{
		float timer = 0f;
		Vector3 originalScale = ink.localScale;
		while (timer < time)
		{
			ink.localScale = Vector3.Lerp(originalScale, Vector3.zero, timer / time);
			timer += Time.deltaTime
				;
			yield return null;
		}
		
		Liquids.instance.RequestBoundsUpdate(0.1f, false);
		enemy.transform.parent = null;
	}
}
