// The feather beside a nest: standing on it calls the hatched bird (Bird checks playerIsPresent).
public class Feather : PlayerTrigger
{
	public void Activate()
	{
		gameObject.SetActive(true);
	}
}
