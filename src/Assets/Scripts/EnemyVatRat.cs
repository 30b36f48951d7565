using UnityEngine;

// A rat released from the level 3 ink vat: walks onto the elevator, which then carries it up.
public class EnemyVatRat : EnemyRat
{
	public Elevator elevator;

	private bool _boarded;

	protected override void UpdateAlive()
	{
		if (!elevator)
		{
			base.UpdateAlive();
			return;
		}
		if (!_boarded)
			WalkOntoElevator();
		UpdatePostMovement();
	}

	private void WalkOntoElevator()
	{
		Vector3 platform = elevator.platform.transform.position;
		platform.y = transform.position.y;
		targetPosition = platform;
		_vectorToTarget = platform - transform.position;
		if (_vectorToTarget.sqrMagnitude < 1f)
		{
			_boarded = true;
			currentAction = CreatureAction.None;
			elevator.newCarriedEnemy = gameObject;
		}
		else
		{
			currentAction = CreatureAction.Wandering;
			MoveTowardTarget();
		}
	}
}
