/// <summary>
/// Adds nothing to AchievementService; every member behaves as in the base class.
/// </summary>
public class AndroidAchievementService : AchievementService {
}
