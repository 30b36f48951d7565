using UnityEngine;

public class Teleporter : MonoBehaviour 
{
	public Transform exitOverride;
	Transform _exit;
	public GameObject enableOnEnter;
	public Teleporter sisterTeleporter;
	public bool changeBackgroundColor = false;
	public Color newBackgroundColor;
	public bool forceCameraUpdate = false;
	public bool preserveMomentum = true;
	public bool keepXY = false;
	public bool keepY = false;
	public Billboard[] forceUpdate;

// Use this for initialization
	void Start () 
	{
		// Without an override, the first child is the exit, so the teleporter needs at least one
		// child.
		if(exitOverride)
			_exit = exitOverride;
		else
			_exit = transform.GetChild(0);
			
		if(enableOnEnter)
			enableOnEnter.SetActive(false);
	}

	void OnTriggerEnter(Collider other)
	{
		// Only objects tagged Player are teleported.
		if(other.tag == "Player")
		{
			//Turn on next room
			if(enableOnEnter)
				enableOnEnter.SetActive(true);
				
			Vector3 currentPosition = other.transform.position;
			Vector3 teleportPos = _exit.position;
			// keepXY keeps the player's full offset from the teleporter at the exit. Otherwise
			// only the height offset is kept: a player 1 above this trigger lands 1 above the
			// exit.
			if(keepXY)
				teleportPos -= (transform.position - other.transform.position);
			else
				teleportPos.y -= (transform.position.y - other.transform.position.y);
			
			//Move camera too so we don't whip left/right
			if(forceCameraUpdate)
			{
				// The camera moves by the same delta as the player, so framing doesn't jump.
				MainCamera.instance.transform.position -= (currentPosition - teleportPos);
				MainCamera.instance.ResetShakePos();
			}
			
			//Move player
			other.transform.position = teleportPos;
			
			//Update scene including background objects and WalkTarget (walking path)
			if(forceCameraUpdate)
			{
				// Each billboard gets three updates so it catches up with the jump.
				foreach(Billboard bb in forceUpdate)
					for(int i = 0; i < 3; i++)	//run 3 updates to make sure sky etc is caught up
						bb.LateUpdate();
				
				if(WalkTarget.instance.isActiveAndEnabled)
				{
					// The walk target is shifted by the same delta, and the player is sent to it
					// again so the path carries on.
					WalkTarget.instance.transform.position -= (currentPosition - teleportPos);
					Player.instance.WalkToPoint(WalkTarget.instance.transform.position);
				}
			}
			
			//If player is going left-to-right, not through a door, zero out the rigidbody velocity
			if(!preserveMomentum)
			{
				Player.instance.rigidbody.velocity = Vector3.zero;
				Player.instance.rigidbody.angularVelocity = Vector3.zero;
			}
			
			// Without keepXY, movement is stopped after the jump.
			if(!keepXY)
			{
				Player.instance.moving = false;
				Player.instance.StopMovement();
			}
				
			if(changeBackgroundColor)
				MainCamera.instance.SetBackgroundColor(newBackgroundColor);
		}
	}
}
