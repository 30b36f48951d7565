/*
 * Fills the chapter-complete panel with the player's collection progress for the level in the
 * active scene, then slides it in through the UIDropDown base. It checks three things in the save
 * data: the level's heart crystal, its two colour buddies and its two puzzle pieces. Each shows a
 * count label and a full-colour or brown icon. Continue, also used for the back button, leaves for
 * level select or the sketchbook level.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIChapterCompleteDropDown : UIDropDown
{
	public static UIChapterCompleteDropDown instance;

	public UISprite puzzleSprite;
	public UILabel puzzleLabel;
	public UISprite colorBuddySprite;
	public UILabel colorBuddyLabel;
	public UISprite heartSprite;
	public UILabel heartLabel;
	
	
	private string _colorBuddyName = "icon_colorbuddy";
	private string _colorBuddyBrownName = "icon_colorbuddy_brown";
	private string _heartName = "icon_heart";
	private string _heartBrownName = "icon_heart_brown";
	private string _puzzleName = "icon_puzzlepiece";
	private string _puzzleNameBrown = "icon_puzzlepiece_brown";
	
	protected override void Awake()
	{
		instance = this;
		base.Awake();
	}

	public override void Show()
	{
		// The game screen is activated first so the base Show can pause time and hide its UI.
		if (!GameScreen.instance.gameObject.activeInHierarchy)
		{
			GameScreen.instance.gameObject.SetActive(true);
		}
		
		var sceneName = SceneManager.GetActiveScene().name;
		
		var levelInt = Constants.GetLevelIntFromSceneName(sceneName);

		// Stats are only filled for levels 1 to 8. Any other level keeps whatever the labels and
		// sprites last held.
		if (levelInt > 0 && levelInt < 9)
		{
			var levelID = Constants.GetLevelIDFromSceneName(sceneName);
			if (SaveGameManager.instance.saveData.collectedHeartCrystals.Contains(levelID))
			{
				heartLabel.text = "1/1";
				heartSprite.spriteName = _heartName;
			}
			else
			{
				heartLabel.text = "0/1";
				heartSprite.spriteName = _heartBrownName;
			}

			var collectedAdventures = 0;
			
			// Enum names are built from the level number. For level 3 the names are "Level3x1" and
			// "Level3x2", and Enum.Parse throws if such a name does not exist. Buddy IDs are
			// mapped through Constants before the lookup; puzzle pieces are checked by their enum
			// value directly.
			var buddy1 = Constants.GetColorBuddyFromID((ColorBuddyID)Enum.Parse(typeof(ColorBuddyID), "Level" + levelInt + "x1"));
			if (SaveGameManager.instance.saveData.collectedColorBuddies.Contains(buddy1))
			{
				collectedAdventures++;
			}
			var buddy2 = Constants.GetColorBuddyFromID((ColorBuddyID)Enum.Parse(typeof(ColorBuddyID), "Level" + levelInt + "x2"));
			if (SaveGameManager.instance.saveData.collectedColorBuddies.Contains(buddy2))
			{
				collectedAdventures++;
			}
			
			colorBuddyLabel.text = collectedAdventures + "/2";
			
			// The full-colour icon needs both buddies. With 0 or 1 collected, the brown icon is
			// shown.
			if (collectedAdventures == 2)
			{
				colorBuddySprite.spriteName = _colorBuddyName;
			}
			else
			{
				colorBuddySprite.spriteName = _colorBuddyBrownName;
			}

			var collectedPuzzlePieces = 0;
			var piece1 = (PuzzlePieceID)Enum.Parse(typeof(PuzzlePieceID), "Level" + levelInt + "x1");
			if (SaveGameManager.instance.saveData.collectedPuzzlePieces.Contains(piece1))
			{
				collectedPuzzlePieces++;
			}
			
			var piece2 = (PuzzlePieceID)Enum.Parse(typeof(PuzzlePieceID), "Level" + levelInt + "x2");
			if (SaveGameManager.instance.saveData.collectedPuzzlePieces.Contains(piece2))
			{
				collectedPuzzlePieces++;
			}

			puzzleLabel.text = collectedPuzzlePieces + "/2";
			
			if (collectedPuzzlePieces == 2)
			{
				puzzleSprite.spriteName = _puzzleName;
			}
			else
			{
				puzzleSprite.spriteName = _puzzleNameBrown;
			}
		}

		base.Show();
	}

	public void Continue()
	{
		// Players who already have the sketchbook go to level select. Others go to the sketchbook
		// level first.
		if (SaveGameManager.instance.saveData.sketchbookCollected)
		{
			SceneLoader.Load("LevelSelect");
		}
		else
		{
			SceneLoader.Load("SketchbookLevel");
		}
	}

	private void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// The back button advances like Continue instead of just hiding the panel as the base class
	/// does.
	/// </summary>
	protected override void OnBackButton()
	{
		Continue();
	}
}
