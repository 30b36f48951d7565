/*
 * A pause-screen map that freezes time on Show and recolors its image arrays from the saved
 * progress data. Hide only deactivates the map and hands back to the game UI. The matching between
 * images and progress is done by GameObject name, so each image's name must match a save entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

public class Minimap : MonoBehaviour
{
	public Image[] rooms;
	public Image[] pencils;
	public Image[] hearts;
	public Image[] puzzles;
	public GameObject[] doors;

	public void Start()
	{
		gameObject.SetActive(false);
	}

	public void Show()
	{
		GameScreen.instance.SetTimeScale(0f);
		gameObject.SetActive(true);
		SetRooms();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		GameScreen.instance.ShowGameUI();
	}

	public void SetRooms()
	{
		List<string> roomsVisited = SaveGameManager.instance.drawnBelowData.roomsVisited;
		foreach (Image room in rooms)
		{
			// A room image appears only if its name is in the visited list. The current room is
			// drawn opaque and every other room at half alpha.
			room.gameObject.SetActive(roomsVisited.Contains(room.name));
			room.color = room.name == DLCManager.instance.currentRoom ? Color.white : new Color(1, 1, 1, 0.5f);
		}

		foreach (GameObject door in doors)
		{
			bool roomFound = false;
			foreach (string s in roomsVisited)
			{
				// A door is shown when its name contains a visited room name followed by "d", so a
				// door named "R2dR3" appears once "R2" is visited.
				if (door.name.Contains(s + "d"))
				{
					roomFound = true;
					break;
				}
			}
			door.SetActive(roomFound);
		}

		foreach (Image pencil in pencils)
		{
			// Each pencil image must be named exactly after a DrawingType member, and each heart
			// image after a LevelID member, or Enum.Parse throws. Items already collected are
			// dimmed to alpha 0.25.
			DrawingType type = (DrawingType)Enum.Parse(typeof(DrawingType), pencil.name);
			pencil.color = SaveGameManager.instance.drawnBelowData.collectedPencils.Contains(type) ? new Color(1, 1, 1, 0.25f) : Color.white;
		}

		foreach (Image heart in hearts)
		{
			LevelID id = (LevelID)Enum.Parse(typeof(LevelID), heart.name);
			heart.color = SaveGameManager.instance.drawnBelowData.collectedHeartCrystals.Contains(id) ? new Color(1, 1, 1, 0.25f) : Color.white;
		}
		
		foreach (Image puzzle in puzzles)
		{
			puzzle.color = SaveGameManager.instance.drawnBelowData.completedPuzzles.Contains(puzzle.name) ? new Color(1, 1, 1, 0.25f) : Color.white;
		}
	}
}
