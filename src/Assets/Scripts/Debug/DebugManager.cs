/*
 * Backs a debug panel whose buttons edit SaveGameManager progress, purchase and drawing data, or
 * load test scenes, and then persist the change. Most edits call SaveGameData and then
 * UpdateLabels, so the five counters and the DLC label show the new state. Edits to values that
 * the labels do not show skip the refresh.
 */
using System;
using UnityEngine;

public class DebugManager : MonoBehaviour
{
  public UILabel[] labels;
  public UILabel dlcPurchased;

  public void Start()
    {
        UpdateLabels();
    }

    public void TitleScreen()
    {
        SceneLoader.Load("StartUp");
    }

    public void UnlockAllPencils()
    {
        // Adds each DrawingType value that is missing, so repeated presses never create
        // duplicates; the DLC variant below does the same on drawnBelowData's list instead of
        // saveData's.
        foreach( DrawingType type in Enum.GetValues(typeof(DrawingType)) )
          if( !SaveGameManager.instance.saveData.collectedPencils.Contains(type) )
            SaveGameManager.instance.saveData.collectedPencils.Add(type);
        SaveGameManager.instance.SaveGameData();
        UpdateLabels();
    }

    public void UnlockAllPencilsDLC()
    {
        foreach( DrawingType type in Enum.GetValues(typeof(DrawingType)) )
          if( !SaveGameManager.instance.drawnBelowData.collectedPencils.Contains(type) )
            SaveGameManager.instance.drawnBelowData.collectedPencils.Add(type);
        SaveGameManager.instance.SaveGameData();
        UpdateLabels();
    }

    public void ClearPurchases()
    {
        // Only resets the full-game flag; the DLC flag is left to ToggleDLCPurchase.
        SaveGameManager.instance.purchaseData.fullGameUnlocked = false;
        SaveGameManager.instance.SaveGameData();
    }

    public void ClearTools()
    {
        // Pickaxes, swords and keys sit on the manager itself and are persisted through
        // SaveDrawingData, not SaveGameData.
        SaveGameManager.instance.pickaxes.Clear();
        SaveGameManager.instance.swords.Clear();
        SaveGameManager.instance.keys.Clear();
        SaveGameManager.instance.SaveDrawingData();
        UpdateLabels();
    }

    public void ClearPencils()
    {
        SaveGameManager.instance.saveData.collectedPencils.Clear();
        SaveGameManager.instance.SaveGameData();
        UpdateLabels();
    }

    public void ToggleDLCPurchase()
    {
        // Flips the DLC ownership flag and clears the visited flag; turning ownership off also
        // wipes DLC progress, which saves game data before the purchase data is saved below.
        SaveGameManager.instance.purchaseData.fullDrawnBelowUnlocked = !SaveGameManager.instance.purchaseData.fullDrawnBelowUnlocked;
        SaveGameManager.instance.drawnBelowVisited = false;
        if( !SaveGameManager.instance.purchaseData.fullDrawnBelowUnlocked )
          ClearDLCProgress();
        SaveGameManager.instance.SavePurchaseData();
        UpdateLabels();
    }

    public void Unlock1Level()
    {
        SaveGameManager.instance.saveData.levelsUnlocked++;
        SaveGameManager.instance.SaveGameData();
        UpdateLabels();
    }

    public void ClearLevels()
    {
        // Resets to 1 rather than 0, leaving the first level unlocked.
        SaveGameManager.instance.saveData.levelsUnlocked = 1;
        SaveGameManager.instance.SaveGameData();
        UpdateLabels();
    }

    public void UnlockAllHearts()
    {
        // Marks a heart crystal for every LevelID value, skipping levels already in the list.
        foreach( LevelID level in Enum.GetValues(typeof(LevelID)) )
          if( !SaveGameManager.instance.saveData.collectedHeartCrystals.Contains(level) )
            SaveGameManager.instance.saveData.collectedHeartCrystals.Add(level);
        SaveGameManager.instance.SaveGameData();
        UpdateLabels();
    }

    public void ClearHearts()
    {
        SaveGameManager.instance.saveData.collectedHeartCrystals.Clear();
        SaveGameManager.instance.SaveGameData();
        UpdateLabels();
    }

    public void TestLevel()
    {
        SceneLoader.Load("TestLevel");
    }

    public void BossLevel()
    {
        SceneLoader.Load("TestLevelFinalBoss");
    }

    public void Credits()
    {
        SceneLoader.Load("Credits");
    }

    public void UnlockAllPuzzlePieces()
    {
        // Same missing-only fill as the pencils, over every PuzzlePieceID.
        foreach( PuzzlePieceID piece in Enum.GetValues(typeof(PuzzlePieceID)) )
          if( !SaveGameManager.instance.saveData.collectedPuzzlePieces.Contains(piece) )
            SaveGameManager.instance.saveData.collectedPuzzlePieces.Add(piece);
        SaveGameManager.instance.SaveGameData();
        UpdateLabels();
    }

    public void ClearPuzzlePieces()
    {
        SaveGameManager.instance.saveData.collectedPuzzlePieces.Clear();
        SaveGameManager.instance.SaveGameData();
        UpdateLabels();
    }

    public void UnlockAllColors()
    {
        foreach( EpicColor color in Enum.GetValues(typeof(EpicColor)) )
          if( !SaveGameManager.instance.saveData.collectedColorBuddies.Contains(color) )
            SaveGameManager.instance.saveData.collectedColorBuddies.Add(color);
        SaveGameManager.instance.SaveGameData();
        UpdateLabels();
    }

    public void ClearColors()
    {
        SaveGameManager.instance.saveData.collectedColorBuddies.Clear();
        SaveGameManager.instance.SaveGameData();
        UpdateLabels();
    }

    public void ClearCutscenes()
    {
        SaveGameManager.instance.saveData.cutscenesSeen.Clear();
        SaveGameManager.instance.SaveGameData();
    }

    public void ClearSketchbookLevel()
    {
        SaveGameManager.instance.saveData.sketchbookCollected = false;
        SaveGameManager.instance.SaveGameData();
    }

    public void ClearCollectionReward()
    {
        SaveGameManager.instance.saveData.collectionsComplete = false;
        SaveGameManager.instance.SaveGameData();
    }

    public void ClearShareExplained()
    {
        SaveGameManager.instance.saveData.sharingExplained = false;
        SaveGameManager.instance.saveData.hasShared = false;
        SaveGameManager.instance.SaveGameData();
    }

    public void ClearEasterEggs()
    {
        // Clears both the levels that have handed out a dev stickman and the received stickmen, so
        // DevStickmanShareTrigger objects stay in their levels again and pick from every
        // DevStickmen name.
        SaveGameManager.instance.saveData.collectedDevStickmenLevels.Clear();
        SaveGameManager.instance.saveData.collectedSecretStickmen.Clear();
        SaveGameManager.instance.SaveGameData();
    }

    public void ClearBossDefeated()
    {
        // Rolls lastLevel back to the unlock count and clears both ending flags.
        SaveGameManager.instance.saveData.lastLevel = SaveGameManager.instance.saveData.levelsUnlocked;
        SaveGameManager.instance.saveData.evilDefeated = false;
        SaveGameManager.instance.saveData.friendSaved = false;
        SaveGameManager.instance.SaveGameData();
    }

    public void ClearAchievements()
    {
        // Delegates to the achievement service; no save data changes.
        AchievementService.instance.ClearAchievements();
    }

    public void ClearDLCProgress()
    {
        // Replaces the DLC data with a fresh instance rather than clearing its lists.
        SaveGameManager.instance.drawnBelowData = new DrawnBelowData();
        SaveGameManager.instance.SaveGameData();
    }

    public void ResetSave()
    {
        // Replaces the drawing and main save data only; purchase data, DLC data and the tools on
        // the manager are left as they are, and only SaveGameData is called.
        SaveGameManager.instance.drawingSaveData = new DrawingSaveData();
        SaveGameManager.instance.saveData = new SaveData();
        SaveGameManager.instance.SaveGameData();
        UpdateLabels();
    }

    public void EnableFPS()
    {
        // Sets a static flag only; nothing here saves it.
        SaveGameManager.fpsEnabled = true;
    }

    public void UpdateLabels()
    {
        // Needs at least five labels, in the order pencils, levels unlocked, heart crystals,
        // puzzle pieces, color buddies; the pencil count reads saveData, not the DLC list.
        labels[0].text = SaveGameManager.instance.saveData.collectedPencils.Count.ToString();
        labels[1].text = SaveGameManager.instance.saveData.levelsUnlocked.ToString();
        labels[2].text = SaveGameManager.instance.saveData.collectedHeartCrystals.Count.ToString();
        labels[3].text = SaveGameManager.instance.saveData.collectedPuzzlePieces.Count.ToString();
        labels[4].text = SaveGameManager.instance.saveData.collectedColorBuddies.Count.ToString();
        dlcPurchased.text = "DLC Purchased: " + SaveGameManager.instance.purchaseData.fullDrawnBelowUnlocked;
    }
}
