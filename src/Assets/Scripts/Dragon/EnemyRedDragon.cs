using System.Collections;
using UnityEngine;

// A corrupted red dragon of level 8: drops from the sky on Descend, fights, and reports its death to Level8PuzzleController.
public class EnemyRedDragon : EnemyMoving
{
	public float descendHeight = 30f;
	public float descendTime = 2f;

	public void Descend()
	{
		StartCoroutine(DescendRoutine());
	}

	private IEnumerator DescendRoutine()
	{
		_spawning = true;
		Vector3 end = transform.position;
		Vector3 start = end + Vector3.up * descendHeight;
		for (float t = 0f; t < descendTime; t += Time.deltaTime)
		{
			transform.position = Vector3.Lerp(start, end, t / descendTime);
			yield return null;
		}
		transform.position = end;
		wanderPosition = end;
		_spawning = false;
	}

	public override bool Die()
	{
		if (!base.Die())
			return false;
		Messenger.instance.Publish("dragon", new Message(this, "killed"));
		return true;
	}
}
