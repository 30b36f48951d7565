/*
 * Every 8 to 10 seconds it launches whichever idle tumbleweed is nearest the player, from the set
 * found once at Start. The counter starts at zero, so the first launch happens on the first
 * Update.
 */
using UnityEngine;
using System;
using System.Linq; 
using System.Collections.Generic;

public class TumbleweedLauncher : MonoBehaviour {
	private float _tumbleCounter;
	private List<Tumbleweed> _weeds;

	public void Start() {
		_weeds = FindObjectsOfType<Tumbleweed>().ToList();
	}

	public void Update() {
		if (_tumbleCounter > 0) {
			_tumbleCounter -= Time.deltaTime;
		} else {
			LaunchWeed();
		}
	}

	public void LaunchWeed() {
		// The timer is rearmed before the search, so the next attempt is scheduled even when no
		// weed is idle.
		_tumbleCounter = UnityEngine.Random.Range(8f, 10f);

		Tumbleweed closestWeed = null;
		float minDistance = 10000f;

		foreach (Tumbleweed weed in _weeds) {
			if (!weed.tumbling) {
				// The first idle weed seeds the minimum, so the starting 10000 value never
				// matters.
				if (!closestWeed) {
					closestWeed = weed;
					minDistance = Vector3.Distance(weed.transform.position, Player.instance.transform.position);
				} else {
					float distance = Vector3.Distance(weed.transform.position, Player.instance.transform.position);
					if (distance < minDistance) {
						closestWeed = weed;
						minDistance = distance;
					}
				}
			}
		}

		if (closestWeed) {
			closestWeed.Tumble();
		}
	}
}
