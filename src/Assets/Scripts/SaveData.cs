/*
 * Player progress and settings: collected items, selected tool and variant indices, volumes,
 * graphics level, story and tutorial flags, and timestamps.
 */
using System;
using System.Collections.Generic;

public class SaveData
{
	/// <summary>
	/// Each list holds collected identifiers.
	/// </summary>
	public List<DrawingType> collectedPencils = new List<DrawingType>();

	public DrawingType selectedSketchbookTab;

	public ToolType selectedTool;

	/// <summary>
	/// Per-type variant indices, read by type through GetIndexOfSelected.
	/// </summary>
	public short selectedKey;

	public short selectedPickaxe;

	public short selectedStickman;

	public short selectedFriend;

	public short selectedSword;

	public float musicVolume = 0.75f;

	public float soundVolume = 1f;

	/// <summary>
	/// QualityManager reads this in Start to choose its initial tier.
	/// </summary>
	public GraphicsLevel graphicsLevel;

	public int levelsUnlocked;

	public List<LevelID> collectedHeartCrystals = new List<LevelID>();

	public List<PuzzlePieceID> collectedPuzzlePieces = new List<PuzzlePieceID>();

	public List<EpicColor> collectedColorBuddies = new List<EpicColor>();

	public List<string> cutscenesSeen = new List<string>();

	public List<string> collectedSecretStickmen = new List<string>();

	public List<LevelID> collectedDevStickmenLevels = new List<LevelID>();

	public int timesOpened;

	public bool introComplete;

	public bool sharingExplained;

	public bool hasShared;

	public bool sketchbookCollected;

	public bool sketchbookTutorialShown;

	public bool friendSaved;

	public bool evilDefeated;

	public bool collectionsComplete;

	public List<GameAchievement> collectedAchievements = new List<GameAchievement>();

	public DateTime lastCheckedForAchievements;

	/// <summary>
	/// New saves begin at level 1.
	/// </summary>
	public int lastLevel = 1;

	public int currentLanguage;

	/// <summary>
	/// Starts at DateTime.MinValue, the earliest representable time, until an ad is recorded.
	/// </summary>
	public DateTime lastAdShown = DateTime.MinValue;

	/// <summary>
	/// Maps a drawing type to its stored selection. Any type without a field of its own, such as
	/// Rain, returns 0.
	/// </summary>
	public short GetIndexOfSelected(DrawingType type)
	{
		switch (type)
		{
		case DrawingType.Pickaxe:
			return selectedPickaxe;
		case DrawingType.Key:
			return selectedKey;
		case DrawingType.Sword:
			return selectedSword;
		case DrawingType.Stickman:
			return selectedStickman;
		case DrawingType.Friend:
			return selectedFriend;
		default:
			return 0;
		}
	}
}
