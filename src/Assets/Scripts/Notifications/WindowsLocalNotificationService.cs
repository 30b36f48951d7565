/// <summary>
/// A local notification service that adds nothing to its base class.
/// </summary>
public class WindowsLocalNotificationService : LocalNotificationService
{
	public WindowsLocalNotificationService() : base()
	{

	}
}
