/*
 * Adds no behaviour of its own beyond the AchievementService base.
 */
using UnityEngine;

public class iOSAchievementService : AchievementService
{	
	public iOSAchievementService() : base()
	{
		
	}
}
