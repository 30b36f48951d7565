/*
 * Adds nothing beyond the LocalNotificationService base.
 */
using UnityEngine;

public class iOSLocalNotificationService : LocalNotificationService
{	
	public iOSLocalNotificationService() : base()
	{
		
	}

}
