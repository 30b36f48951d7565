/*
 * Runs a one-shot ink gauntlet. It polls until the sword pencil object is gone and no cutscene
 * plays, then waits a second and runs a cinematic that shows the tendrils and spawns each enemy
 * 0.25 s apart. It then checks every 0.5 s until all enemies are dead, hides the tendrils,
 * completes the destroyer and destroys itself 3 s later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public class Room1InkGauntletController : MonoBehaviour
{
	public bool cutsceneTrigger;
	public InkTendrils inkTendrils;
	public SpawnFromInk[] spawners;
	public CollectPencil swordPencil;

	private DestroyIfCompleted _destroyer;
	private List<Enemy> enemies = new List<Enemy>();
	
	public void Start()
	{
		_destroyer = GetComponent<DestroyIfCompleted>();
		foreach(SpawnFromInk spawner in spawners)
		{
			// The enemies come from the spawners at Start, so each spawner's enemy reference must
			// already be set.
			enemies.Add(spawner.enemy);
		}
		StartCoroutine(WaitForSword());
	}

	public void Update()
	{
		if (cutsceneTrigger)
		{
			cutsceneTrigger = false;
		}
	}

	private IEnumerator Cutscene()
	{
		MainCamera.instance.StartCinematic(transform, 0.1f, true);
		yield return new WaitForSeconds(0.25f);
		inkTendrils.Show();
		foreach (SpawnFromInk spawner in spawners)
		{
			spawner.Spawn();
			yield return new WaitForSeconds(0.25f);
		}
		yield return new WaitForSeconds(3f);
		
		MainCamera.instance.EndCinematic(true);
		StartCoroutine(WaitForRats());
	}

	private IEnumerator WaitForSword()
	{
		// The pencil tests as false only after its object is destroyed.
		while (swordPencil || MainCamera.instance.inCutscene)
		{
			yield return new WaitForSeconds(0.25f);
		}
		
		yield return new WaitForSeconds(1f);
		
		StartCoroutine(Cutscene());
	}

	private IEnumerator WaitForRats()
	{
		bool enemiesAlive = true;
		while (enemiesAlive)
		{
			enemiesAlive = false;
			foreach(Enemy enemy in enemies)
			{
				if (enemy.currentAction != CreatureAction.Dead)
				{
					enemiesAlive = true;
					break;
				}
			}
			yield return new WaitForSeconds(0.5f);
		}
		
		inkTendrils.Hide();
		// Without a DestroyIfCompleted the completion step is skipped, but the object is still
		// destroyed.
		if (_destroyer)
		{
			_destroyer.Complete();
		}
		yield return new WaitForSeconds(3f);
		Destroy(gameObject);
	}
}
