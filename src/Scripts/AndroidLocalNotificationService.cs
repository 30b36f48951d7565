/// <summary>
/// Adds nothing, so notification requests reach the base no-op CreateNotification.
/// </summary>
public class AndroidLocalNotificationService : LocalNotificationService {
}
