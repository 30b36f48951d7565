using UnityEngine;

// A Drawn Below bushling: once rained on, it runs at the bushling boss and clings to it (the boss draws the clinging
// bushlings itself and falls at the third); the falling boss puts the bushlings back on the ground and frees them.
public class DLCBushling : Bushling
{
	public float speed = 6f;

	private EnemyBushlingBoss _boss;
	private Transform _target;
	private bool _asked;

	protected override void Start()
	{
		isGood = true;
		base.Start();
		_boss = FindObjectOfType<EnemyBushlingBoss>();
	}

	protected override void UpdateNoTarget()
	{
		if (!_boss || _boss.defeated)
			return;
		if (!_asked)
		{
			if ((!_rainable || _rainable.hasBeenRained) && _boss.currentAction != CreatureAction.Hiding && _boss.currentAction != CreatureAction.Appearing)
			{
				_asked = true;
				_target = _boss.GetBushlingTarget();
				animator.SetBool("Moving", _target);
			}
			return;
		}
		if (!_target)
			return;

		Vector3 t = _target.position;
		t.y = transform.position.y;
		transform.position = Vector3.MoveTowards(transform.position, t, speed * Time.deltaTime);
		if ((transform.position - t).sqrMagnitude < 1f)
		{
			_target = null;
			gameObject.SetActive(false);
			_boss.AddBushling(this);
		}
	}

	public void OnBossDefeat()
	{
		gameObject.SetActive(true);
		animator.SetBool("Moving", false);
	}
}
