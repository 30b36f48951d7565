// The flame zone of a flame rock or fire column: notes whether the player stands in it; On/Off light and put out the flame.
public class FlamerockAttackTrigger : PlayerTriggerPersistent
{
	public void On()
	{
		gameObject.SetActive(true);
	}

	public void Off()
	{
		playerIsPresent = false;
		gameObject.SetActive(false);
	}
}
