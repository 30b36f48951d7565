/*
 * Holds static game-wide data and lookups. These include tuning values, the map from color buddies
 * to colors, and the backtrack lists. Further mappings turn scene names, level ids, power types
 * and tools into localized strings, ids, colors or drawing types. Text goes through
 * Localization.Get with keys built from chapter numbers or scene names. Unknown inputs fall back
 * to a default title, LevelID.Unknown, 0, white or a false result, except GetColorBuddyFromID,
 * which throws.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Constants {

    public static int maxHearts = 10;
    public static float cameraOffset = 0.005f;
    /// <summary>
    /// Channels are given on a 0–255 scale and divided down, giving about (1, 0.749, 0.749, 1).
    /// </summary>
    public static Color interactedColor = new Color(255f/255f, 191f/255f, 191f/255f, 1f);

    /// <summary>
    /// The array size is fixed at 21, so adding or removing a name means changing that count as
    /// well.
    /// </summary>
    public static string[] DevStickmen = new string[21] {
        "DevStickman1",
        "DevStickman2",
        "DevStickman3",
        "DevStickman4",
        "DevStickman5",
        "DevStickman6",
        "DevStickman7",
        "DevStickman8",
        "DevStickman9",
        "DevStickman10",
        "DevStickman11",
        "DevStickman12",
        "DevStickman13",
        "DevStickman14",
        "DevStickman15",
        "DevStickman16",
        "DevStickman17",
        "DevStickman18",
        "DevStickman19",
        "DevStickman20",
        "DevStickman21"
    };

    /// <summary>
    /// Two buddies per chapter from 1 to 7, each with a distinct color, so the reverse search in
    /// GetChapterFromColor finds exactly one key per mapped color.
    /// </summary>
    public static Dictionary<ColorBuddyID, EpicColor> LevelColors = new Dictionary<ColorBuddyID, EpicColor> {
        {ColorBuddyID.Level1x1, EpicColor.AirForceBlue},
        {ColorBuddyID.Level1x2, EpicColor.BlizzardBlue},
        {ColorBuddyID.Level2x1, EpicColor.LightPeach},
        {ColorBuddyID.Level2x2, EpicColor.DarkTurqoise},
        {ColorBuddyID.Level3x1, EpicColor.Purple},
        {ColorBuddyID.Level3x2, EpicColor.DarkRed},
        {ColorBuddyID.Level4x1, EpicColor.DarkBlue},
        {ColorBuddyID.Level4x2, EpicColor.OrangeYellow},
        {ColorBuddyID.Level5x1, EpicColor.HunterGreen},
        {ColorBuddyID.Level5x2, EpicColor.LightHunterGreen},
        {ColorBuddyID.Level6x1, EpicColor.LightGray},
        {ColorBuddyID.Level6x2, EpicColor.DarkGray},
        {ColorBuddyID.Level7x1, EpicColor.LightYellow},
        {ColorBuddyID.Level7x2, EpicColor.LightTurquoise}
    };

    public static List<PuzzlePieceID> backTrackPuzzlePieces = new List<PuzzlePieceID>() {
        PuzzlePieceID.Level1x1,
        PuzzlePieceID.Level1x2,
        PuzzlePieceID.Level2x1,
        PuzzlePieceID.Level3x2,
        PuzzlePieceID.Level4x2,
        PuzzlePieceID.Level5x2,
        PuzzlePieceID.Level6x1
    };

    public static List<ColorBuddyID> backTrackColorBuddies = new List<ColorBuddyID>() {
        ColorBuddyID.Level1x1,
        ColorBuddyID.Level1x2,
        ColorBuddyID.Level4x2,
        ColorBuddyID.Level5x2
    };

    /// <summary>
    /// Returns true for exactly five types: Leaf, Wire, Egg, Rain and Ice.
    /// </summary>
    public static bool IsWorldDrawing(DrawingType type) {
        switch (type) {
            case DrawingType.Leaf:
            case DrawingType.Wire:
            case DrawingType.Egg:
            case DrawingType.Rain:
            case DrawingType.Ice:
                return true;
            default:
                return false;
        }
    }

    public static string GetChapterTitleFromLevel(int level) {
        string key = "Chapter" + level + "Title";
        string localized = Localization.Get(key);

        // A result equal to the key is treated as a missing translation and falls back to
        // FullTitle; for example, level 9 with no Chapter9Title entry gets the full title.
        if (key != localized) {
            return localized;
        }

        return Localization.Get("FullTitle");
    }

    public static string GetChapterFromLevelID(LevelID id) {
        // The key is built from the enum's numeric value, so a LevelID whose value is 3 reads
        // "Chapter3".
        return Localization.Get("Chapter" + (int) id);
    }

    /// <summary>
    /// Scene names contain a space ("Level 1"); any other name falls back to FullTitle.
    /// </summary>
    public static string GetChapterTitleFromSceneName(string level) {
        switch (level) {
            case "Level 1":
                return Localization.Get("Chapter1Title");
            case "Level 2":
                return Localization.Get("Chapter2Title");
            case "Level 3":
                return Localization.Get("Chapter3Title");
            case "Level 4":
                return Localization.Get("Chapter4Title");
            case "Level 5":
                return Localization.Get("Chapter5Title");
            case "Level 6":
                return Localization.Get("Chapter6Title");
            case "Level 7":
                return Localization.Get("Chapter7Title");
            case "Level 8":
                return Localization.Get("Chapter8Title");
            case "LevelSelect":
                return Localization.Get("LevelSelect");
            case "SketchbookLevel":
                return Localization.Get("MysteryMarks");
            default:
                return Localization.Get("FullTitle");
        }
    }

    public static LevelID GetLevelIDFromSceneName(string level) {
        switch(level) {
            case "Level 1":
                return LevelID.Level1;
            case "Level 2":
                return LevelID.Level2;
            case "Level 3":
                return LevelID.Level3;
            case "Level 4":
                return LevelID.Level4;
            case "Level 5":
                return LevelID.Level5;
            case "Level 6":
                return LevelID.Level6;
            case "Level 7":
                return LevelID.Level7;
            case "Level 8":
                return LevelID.Level8;
            default:
                return LevelID.Unknown;
        }
    }

    /// <summary>
    /// Any scene that is not a numbered level yields 0.
    /// </summary>
    public static int GetLevelIntFromSceneName(string level) {
        switch (level) {
            case "Level 1":
                return 1;
            case "Level 2":
                return 2;
            case "Level 3":
                return 3;
            case "Level 4":
                return 4;
            case "Level 5":
                return 5;
            case "Level 6":
                return 6;
            case "Level 7":
                return 7;
            case "Level 8":
                return 8;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Searches LevelColors by value. The initial colorBuddyID is used only when found is set, so
    /// DarkRed gives Level3x2 and then Chapter3, while a color not in the map gives Nowhere.
    /// </summary>
    public static string GetChapterFromColor(EpicColor color) {
        ColorBuddyID colorBuddyID = ColorBuddyID.Level1x1;
        bool found = false;

        foreach (KeyValuePair<ColorBuddyID, EpicColor>  pair in LevelColors) {
            if (pair.Value == color) {
                found = true;
                colorBuddyID = pair.Key;
                break;
            }
        }

        if(found) {
            switch (colorBuddyID) {
                case ColorBuddyID.Level1x1:
                case ColorBuddyID.Level1x2:
                    return Localization.Get("Chapter1");
                case ColorBuddyID.Level2x1:
                case ColorBuddyID.Level2x2:
                    return Localization.Get("Chapter2");
                case ColorBuddyID.Level3x1:
                case ColorBuddyID.Level3x2:
                    return Localization.Get("Chapter3");
                case ColorBuddyID.Level4x1:
                case ColorBuddyID.Level4x2:
                    return Localization.Get("Chapter4");
                case ColorBuddyID.Level5x1:
                case ColorBuddyID.Level5x2:
                    return Localization.Get("Chapter5");
                case ColorBuddyID.Level6x1:
                case ColorBuddyID.Level6x2:
                    return Localization.Get("Chapter6");
                case ColorBuddyID.Level7x1:
                case ColorBuddyID.Level7x2:
                    return Localization.Get("Chapter7");
                default:
                    return Localization.Get("Unknown");
            }
        }

        return Localization.Get("Nowhere");

    }

    /// <summary>
    /// Throws instead of returning a default, so every ColorBuddyID looked up here needs an entry
    /// in LevelColors.
    /// </summary>
    public static EpicColor GetColorBuddyFromID(ColorBuddyID id) {
        EpicColor color;

        if (LevelColors.TryGetValue(id, out color)) {
            return color;
        }

        throw new System.Exception("No color associated with the requested level id. Add the requested level id to Constants.LevelColors");
    }

    /// <summary>
    /// PowerType.Any maps to gray, and any unlisted type maps to white.
    /// </summary>
    public static Color GetColorFromPowerType(PowerType powerType) {
        switch (powerType) {
            case PowerType.Blue:
                return EpicColors.PowerBlue;
            case PowerType.Red:
                return EpicColors.DamageRed;
            case PowerType.Green:
                return EpicColors.PowerGreen;
            case PowerType.Yellow:
                return EpicColors.Yellow;
            case PowerType.Orange:
                return EpicColors.PowerOrange;
            case PowerType.Any:
                return EpicColors.Gray;
            default:
                return Color.white;
        }
        
    }

    /// <summary>
    /// Only Key, Pickaxe and Sword map to a drawing type; others set Stickman and return false so
    /// callers can tell that no mapping exists.
    /// </summary>
    public static bool GetDrawingTypeFromTool(ToolType toolType, out DrawingType drawingType) {
        switch (toolType) {
            case ToolType.Key:
                drawingType = DrawingType.Key;
                return true;
            case ToolType.Pickaxe:
                drawingType = DrawingType.Pickaxe;
                return true;
            case ToolType.Sword:
                drawingType = DrawingType.Sword;
                return true;
            default:
                drawingType = DrawingType.Stickman;
                return false;
        }
    }
}
