/*
 * Reports game achievements to Steam user stats, using each GameAchievement enum name directly as
 * its Steam achievement id. Local bookkeeping happens only after Steam accepts the change. Sign-in
 * is automatic and sign-out is not offered.
 */
using UnityEngine;
using Steamworks;
using System;
using System.Collections.Generic;

public class SteamAchievementService : AchievementService
{	
	public override bool AutoLogin { get { return true; } }
	public override bool CanSignOut { get { return false; } }

	public SteamAchievementService() : base()
	{
		
	}

	/// <summary>
	/// The base implementation runs only when both SetAchievement and StoreStats succeed, so a
	/// failure at either step leaves local state unchanged.
	/// </summary>
	public override void EarnAchievement(GameAchievement achievement, bool save = true)
	{
		string achievementId = achievement.ToString();
		if (SteamUserStats.SetAchievement(achievementId))
		{
			if (SteamUserStats.StoreStats())
			{
				base.EarnAchievement(achievement, save);
			}
		}		
	}

	/// <summary>
	/// Records each accepted achievement without saving, then stores stats once and saves the game
	/// only if that single store succeeds.
	/// </summary>
	public override void EarnAchievements(List<GameAchievement> achivements)
	{
		foreach (var achievement in achivements)
		{
			string achievementId = achievement.ToString();
			if (SteamUserStats.SetAchievement(achievementId))
			{
				base.EarnAchievement(achievement, false);
			}
		}

		if (SteamUserStats.StoreStats())
		{
			SaveGameManager.instance.SaveGameData();
		}
	}

	public override void ClearAchievements()
	{
		base.ClearAchievements();

		// Clears every name in the GameAchievement enum on Steam, not only the earned ones.
		foreach (string achievementId in Enum.GetNames(typeof(GameAchievement)))
		{
			SteamUserStats.ClearAchievement(achievementId);
		}
	}
}
