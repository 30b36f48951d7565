/*
 * A physics-chained snake whose lead segment chases a target while bobbing up and down. The target
 * is the player until a completed egg drawing appears within 22 units of the neck. Once the head
 * gets within 9 units of that egg, EatEgg takes over and Update stops. It walks the head beside
 * the egg and freezes the joints. It plays the swallow animation and pulls the pieces back to
 * their start positions. It then swaps the real snake for the dummy, marks DestroyIfCompleted
 * complete and destroys itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public class RockSnake : MonoBehaviour
{
	public GameObject realSnake;
	public GameObject dummySnake;
	public Transform target;
	public Animator head;
	public Transform leadSegment;
	public Transform neckAnchor;
	public Transform mouthPoint;
	public Transform[] physicsObjects;

	/// <summary>
	/// Filled in Start in the same order as physicsObjects. EatEgg restores each piece by that
	/// shared index.
	/// </summary>
	private List<Vector3> _originalPositions = new List<Vector3>();
	private float _originalHeadY;
	private float _headBounceTimer;
	private float _bounceTime = 0.5f;
	private HingeJoint[] _hingeJoints;
	
	public EggDrawing closestEgg;
	public bool _eatingEgg;
	public DestroyIfCompleted destroyIfCompeleted;
	
	private void Start()
	{
		destroyIfCompeleted = GetComponent<DestroyIfCompleted>();
		
		target = Player.instance.transform;
		_originalHeadY = leadSegment.position.y;
		Messenger.instance.Subscribe("egg", OnEggMessage);
		
		foreach (Transform physicsObject in physicsObjects)
		{
			_originalPositions.Add(physicsObject.position);
		}
		
		_hingeJoints = GetComponentsInChildren<HingeJoint>();
		StartCoroutine(HingeJointHack());
	}

	/// <summary>
	/// While the real snake is active, this turns every hinge limit off for one frame and back on,
	/// then waits 5 s and repeats.
	/// </summary>
	private IEnumerator HingeJointHack()
	{
		while (realSnake.activeInHierarchy)
		{
			foreach (HingeJoint joint in _hingeJoints)
			{
				joint.useLimits = false;
			}

			yield return null;

			foreach (HingeJoint joint in _hingeJoints)
			{
				joint.useLimits = true;
			}
			
			yield return new WaitForSeconds(5f);
		}
	}

	private void Update()
	{
		if (_eatingEgg) return;
		
		if (_headBounceTimer < _bounceTime)
		{
			_headBounceTimer += Time.deltaTime;
		}
		else
		{
			_headBounceTimer = 0f;
		}

		// Clamping to 12 leashes the goal point to at most 12 units from the neck along the
		// direction to the target.
		float dist = Mathf.Clamp(Vector3.Distance(target.position, neckAnchor.position), 0f, 12f);
		// target is the egg whenever closestEgg is set, so this measures the distance from the
		// head to the egg.
		if (closestEgg && Vector3.Distance(leadSegment.position, target.position) < 9f)
		{
			if (!_eatingEgg)
			{
				StartCoroutine(EatEgg());
			}
			return;
		}
		
		Vector3 dir = (target.position - neckAnchor.position).normalized;
		Vector3 finalPos = neckAnchor.position + dir * dist;
		finalPos.y = transform.position.y;

		// A farther target means slower movement: dist 12 gives 8 units/s, and dist 2 gives 18,
		// clamped to 15.
		float speed = Mathf.Clamp(20f - dist, 5f, 15f);
		Vector3 pos = Vector3.MoveTowards(leadSegment.position, finalPos, speed * Time.deltaTime);
		pos.y = _originalHeadY + Mathf.Sin(_headBounceTimer / _bounceTime * Mathf.PI) * 2.5f;
		leadSegment.transform.position = pos;
		leadSegment.LookAt(Player.instance.transform.position);

		// The head is mirrored on x while the target lies toward +x.
		head.transform.localScale = Mathf.Sign(dir.x) > 0 ?  new Vector3(-1, 1, 1) : Vector3.one;
	}

	public void OnEggMessage(Message message)
	{
		if (message.message == "complete")
		{
			EggDrawing egg = message.sender as EggDrawing;
			if (egg && egg.transform && head)
			{
				float distance = Vector3.Distance(neckAnchor.position, egg.transform.position);
				// Only the first qualifying egg is taken. Later eggs are ignored while closestEgg
				// is set.
				if (!closestEgg && distance < 22)
				{
					closestEgg = egg;
					closestEgg.inSnakeZone = true;
					target = closestEgg.transform;
				}
			}
		}
	}

	public IEnumerator EatEgg()
	{
		_eatingEgg = true;
		float direction = closestEgg.transform.position.x - head.transform.position.x;
		Vector3 targetPosition = closestEgg.transform.position;
		// The head stops 5 units short of the egg, on the head's side. It stays at the base
		// height, and the loop ends once MoveTowards lands exactly on that point.
		targetPosition += direction > 0 ? Vector3.left * 5 : Vector3.right * 5;
		targetPosition.y = _originalHeadY;
		while (leadSegment.position != targetPosition)
		{
			leadSegment.position = Vector3.MoveTowards(leadSegment.position, targetPosition, 5f * Time.deltaTime);
			direction = closestEgg.transform.position.x - head.transform.position.x;
			head.transform.localScale = Mathf.Sign(direction) > 0 ?  new Vector3(-1, 1, 1) : Vector3.one;
			yield return null;
		}

		// The bodies are made kinematic and the joints removed, so the reset loop below can place
		// the pieces directly.
		HingeJoint[] hingeJoints = GetComponentsInChildren<HingeJoint>();
		foreach (HingeJoint joint in hingeJoints)
		{
			Rigidbody rigid = joint.GetComponent<Rigidbody>();
			rigid.isKinematic = true;
			Destroy(joint);
		}

		MainCamera.instance.StartCinematic(head.transform, 0f, true);
		head.SetTrigger("Swallow");
		closestEgg.Eat(mouthPoint.position, 0.15f, 3f);
		yield return new WaitForSeconds(2f);
		head.transform.localScale = Vector3.one;
		
		bool reset = false;
		// Every piece moves at 10 units/s, and the loop repeats until all of them sit exactly on
		// their recorded start positions.
		while (!reset)
		{
			reset = true;
			int i = 0;
			while (i < physicsObjects.Length)
			{
				Transform piece = physicsObjects[i];
				Vector3 target = _originalPositions[i];
				piece.position = Vector3.MoveTowards(piece.position, target, 10 * Time.deltaTime);
				if (piece.position != target)
				{
					reset = false;
				}

				i++;
			}

			yield return null;
		}
		
		realSnake.SetActive(false);
		dummySnake.SetActive(true);
		yield return new WaitForSeconds(2f);
		
		destroyIfCompeleted.Complete();
		MainCamera.instance.EndCinematic(true);
		Destroy(gameObject);
	}

}
