/*
 * Serializable save state for the DLC run, holding the last room, health and spawn, collected
 * items, visited rooms, per-room drawings, finished puzzle keys and play time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
//This class holds all relevant data for the DLC
[Serializable]
public class DrawnBelowData {
	public string lastRoom;
	public float lastHealth;
	public Vector3Data lastSpawn;
	public List<DrawingType> collectedPencils = new List<DrawingType>();
    public List<LevelID> collectedHeartCrystals = new List<LevelID>();
    public List<string> roomsVisited = new List<string>{
		"Room0"
	};
	public Dictionary<string, List<DrawingData>> roomDrawings = new Dictionary<string, List<DrawingData>>();
	public List<string> completedPuzzles = new List<string>();
	public bool isHardCore = false;
	public float gameTimeSeconds = 0f;
	/// <summary>
	/// Not serialized, so after loading it holds the load moment; CalculateGameTimeSeconds adds
	/// real time since this mark and moves the mark, so 90 elapsed seconds adds 90.
	/// </summary>
	[NonSerialized] public DateTime runStartedOrTimeLastCalculated = DateTime.UtcNow;
	public void CalculateGameTimeSeconds(){
		gameTimeSeconds += (float)(DateTime.UtcNow - runStartedOrTimeLastCalculated).TotalSeconds;
		runStartedOrTimeLastCalculated = DateTime.UtcNow;
	}
	public void SaveRoomDrawings(string room, List<Drawing> drawings){
		// Replaces any drawings stored earlier for the room.
		roomDrawings[room] = new List<DrawingData>();
		foreach(Drawing drawing in drawings){
			roomDrawings[room].Add(drawing.GetDrawingData());
		}
	}
	public DrawnBelowData CopyOf(){
		// The copy refers to the same lists and dictionary as this object, and its time mark
		// starts at the moment of copying.
		return new DrawnBelowData {
			collectedPencils = this.collectedPencils,
            collectedHeartCrystals = this.collectedHeartCrystals,
			roomsVisited = this.roomsVisited,
			roomDrawings = this.roomDrawings,
			completedPuzzles = this.completedPuzzles,
			lastRoom = this.lastRoom,
			lastHealth = this.lastHealth,
			lastSpawn = this.lastSpawn,
			isHardCore = this.isHardCore,
			gameTimeSeconds = this.gameTimeSeconds
		};
	}
}
