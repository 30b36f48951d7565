/*
 * Schedules local notifications through a per-platform subclass chosen in the static constructor;
 * the base class ignores every request.
 */
using UnityEngine;
using System;

public class LocalNotificationService {

    public static readonly LocalNotificationService instance;

    /// <summary>
    /// iPhone, Android and the Metro players get their own subclasses; every other platform,
    /// including WP8, gets the no-op base.
    /// </summary>
    static LocalNotificationService() {
        switch(Application.platform) {
        case RuntimePlatform.IPhonePlayer:
			instance = new iOSLocalNotificationService();
			break;
        case RuntimePlatform.Android:
			instance = new AndroidLocalNotificationService();
			break;
        case RuntimePlatform.MetroPlayerARM:
        case RuntimePlatform.MetroPlayerX64:
        case RuntimePlatform.MetroPlayerX86:
			instance = new WindowsLocalNotificationService();
			break;
        default:
			instance = new LocalNotificationService();
            break;
        }
    }

	public virtual void CreateNotification(DateTime date, string text) {
		//do nothing
	}
}
