/*
 * A boss loop that waits 5 s, then rolls between a puke attack and a tentacle attack. Each attack
 * starts the next WaitTakeAction itself, so exactly one chain runs. A collider tagged Drill
 * entering the trigger stops every coroutine and runs Die. Die disables the drill, clears any puke
 * and tentacles and tilts the drill. It then reveals the path, grants the achievement, completes
 * the puzzle, refreshes liquids, ends the cinematic and destroys the boss.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public class TentacleBoss : MonoBehaviour
{
	public Animator puke;
	public TentacleBossTentacle[] tentacles;
	public ParticleSystem deathParticles;
	public ParticleSystem cartSmokeParticles;
	public GameObject revealFinalBossPath;
	public DestroyOneChild puzzle;
	
	private Animator _animator;
	
	public IEnumerator Start()
	{
		_animator = GetComponentInChildren<Animator>();
		
		Debug.Log("Awaken");
		yield return new WaitForSeconds(5f);
		StartCoroutine(WaitTakeAction());
	}

	public IEnumerator WaitTakeAction()
	{
		Debug.Log("Waiting To Take Action");
		yield return new WaitForSeconds(5f);

		// Puke is skipped while its object is still active. After Puke restarts this chain, its 2
		// s wait and 2 s fade finish before this 5 s wait, so puke is normally free again.
		if (Random.value < 0.5f && !puke.gameObject.activeInHierarchy)
		{
			Debug.Log("Rolled for Puke");
			StartCoroutine(Puke());
		}
		else
		{
			Debug.Log("Rolled for Tentacles");
			StartCoroutine(Tentacles());
		}
	}

	public IEnumerator Puke()
	{
		Debug.Log("Starting Puke");
		puke.gameObject.SetActive(true);
		_animator.SetTrigger("Puke");
		MainCamera.instance.Shake(1f, 0.5f);
		yield return new WaitForSeconds(0.5f);
		
		puke.SetTrigger("Appear");

		// 25 waits of 0.1 s give about 2.5 s of liquid-bounds refreshes while the puke spreads.
		for (int i = 0; i < 25; i++)
		{
			yield return new WaitForSeconds(0.1f);
			Liquids.instance.RequestBoundsUpdate(0f, true);
		}

		StartCoroutine(WaitTakeAction());
		
		yield return new WaitForSeconds(2f);
		// Yielding the started coroutine waits for the fade to end before the final refresh.
		yield return StartCoroutine(PukeFade());
		Liquids.instance.RequestBoundsUpdate(0f, true);
	}

	public IEnumerator PukeFade()
	{
		puke.SetTrigger("Disappear");
		for (int i = 0; i < 20; i++)
		{
			yield return new WaitForSeconds(0.1f);
			Liquids.instance.RequestBoundsUpdate(0f, true);
		}
		
		puke.gameObject.SetActive(false);
	}

	public IEnumerator Tentacles()
	{
		_animator.SetTrigger("Tentacles");
		Debug.Log("Starting Tentacles");
		MainCamera.instance.Shake(1f, 0.5f);
		yield return new WaitForSeconds(0.5f);
		
		Debug.Log("Spawn Tentacles");
		// Both points are flattened to y = 0, and the random offset only supplies a random
		// horizontal direction. Each tentacle goes 7.5–18 units out and then turns 60–90° about y.
		// With four tentacles, the last lands 180–270° around from the first.
		Vector3 p1 = Player.instance.transform.position;
		p1.y = 0;
		Vector3 p2 = Player.instance.transform.position + Random.insideUnitSphere;
		p2.y = 0;
		Vector3 dir = (p2 - p1).normalized;
		
		for (int i = 0; i < tentacles.Length; i++)
		{
			TentacleBossTentacle t = tentacles[i];
			Vector3 pos = p1 + dir * Random.Range(7.5f, 18f);
			pos.y = 0;
			t.transform.position = pos;
			t.Appear();
			dir = Quaternion.Euler(0, Random.Range(60, 90), 0) * dir;
			yield return new WaitForSeconds(0.1f);
		}
		
		// Disappear stops a tentacle's AppearCoroutine, so a tentacle turns solid only once 0.5 s
		// pass after its Appear. The last one has had about 0.45 s by this point.
		yield return new WaitForSeconds(0.35f);
				
		for (int i = 0; i < tentacles.Length; i++)
		{
			TentacleBossTentacle t = tentacles[i];
			t.Disappear();
		}
		
		yield return new WaitForSeconds(0.75f);
		StartCoroutine(WaitTakeAction());
	}
	
	public void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Drill"))
		{
			DrillCart drill = other.GetComponent<DrillCart>();
			// This also cancels a running PukeFade, which Die restarts if the puke is still
			// active.
			StopAllCoroutines();
			StartCoroutine(Die(drill));
		}
	}

	public IEnumerator Die(DrillCart drill)
	{
		MainCamera.instance.StartCinematic(transform, 0f, true);
		
		Animator drillCartAnimator = drill.GetComponentInChildren<Animator>();
		drill.stuck = true;
		drill.destroying = true;
		drill.enabled = false;
		
		deathParticles.gameObject.SetActive(true);
		yield return new WaitForSeconds(1f);
		
		_animator.SetTrigger("Die");
		if (puke.gameObject.activeInHierarchy)
		{
			StartCoroutine(PukeFade());
		}
		for (int i = 0; i < tentacles.Length; i++)
		{
			TentacleBossTentacle t = tentacles[i];
			if (t.gameObject.activeInHierarchy)
			{
				t.Disappear();	
			}
		}
		
		yield return new WaitForSeconds(3f);
		
		float timer = 0f;
		// The drill rotates from identity, not its current rotation, to the target over 1 s.
		Quaternion targetDrillRotation = Quaternion.Euler(45, 0, 10f);
		drillCartAnimator.SetTrigger("PowerOff");
		cartSmokeParticles.gameObject.SetActive(true);
		while (timer < 1f)
		{
			timer += Time.deltaTime;
			drill.transform.rotation = Quaternion.Lerp(Quaternion.identity, targetDrillRotation, timer);
			yield return null;
		}

		revealFinalBossPath.SetActive(true);
		AchievementService.instance.EarnAchievement(GameAchievement.DrawnBelowFinalBoss, true);
		puzzle.Complete();
		
		yield return new WaitForSeconds(3f);
		// A refresh runs, then a second one follows a frame later.
		Liquids.instance.RequestBoundsUpdate(0f, true);
		yield return null;
		Liquids.instance.RequestBoundsUpdate(0.25f, false);
		// The Transform converts to true while the boss still exists.
		MainCamera.instance.EndCinematic((bool)transform);
		Destroy(gameObject);
	}
}
