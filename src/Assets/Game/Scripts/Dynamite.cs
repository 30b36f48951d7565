/*
 * Explode works only while activated: it fires the Explode trigger on every child Animator and
 * sets exploded. Update then counts down 0.3 seconds. At zero it destroys the rocks, turns off the
 * collider, shows the particles and runs callMethods.
 */
using UnityEngine;
using System.Collections.Generic;

public class Dynamite : Wireable
{
	private float _explodeTimer = 0.3f;
	public bool exploded;
	public GameObject[] rocks;
	public GameObject particles;
	public bool explodeTrigger;
	public List<EventDelegate> callMethods = new List<EventDelegate>();
	
	public void Explode()
	{
		if (activated)
		{
            Test();
            Animator[] anims = GetComponentsInChildren<Animator>();
			foreach (Animator anim in anims)
			{
				anim.SetTrigger("Explode");
			}
			exploded = true;
		}
	}
	
	public void Update()
	{
		if (exploded)
		{
			// After the timer crosses zero it stays at or below zero, so the payoff block runs a
			// single time.
			if (_explodeTimer > 0)
			{
				_explodeTimer -= Time.deltaTime;
				if (_explodeTimer <= 0)
				{
					foreach (GameObject rock in rocks)
					{
						Destroy(rock);
					}
					GetComponent<Collider>().enabled = false;
					particles.SetActive(true);
					if (callMethods != null && callMethods.Count > 0)
					{
						EventDelegate.Execute(callMethods);
					}
				}
			}
		}
	}
}
