/*
 * Logs each collision with the other collider's name and its transform position.
 */
using UnityEngine;

public class DebugCollisions : MonoBehaviour {
	private void OnCollisionEnter(Collision collision) {
		Debug.Log(string.Concat(new object[]
		{
			base.name,
			" collided with ",
			collision.collider.name,
			" at ",
			collision.transform.position,
			"."
		}));
	}
}
