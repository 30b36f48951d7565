/*
 * Converts the game's save, drawing, purchase and asset-bundle records to and from JSON text by
 * hand. On the way out it builds nested dictionaries and lists of plain values for the MiniJSON
 * serializer; on the way in it reads MiniJSON's parsed output back field by field. SerializeObject
 * picks a branch by the object's runtime type, and DeserializeObject picks a reader by the
 * requested type. The key names on both sides must match for a field to survive a round trip.
 * Drawings appear in several records, so they are always written by SerializeDrawing and read back
 * from the same four keys. Most SafeGet helpers turn a missing key or an uncastable value into a
 * fallback (false, zero, null, an empty list, or a random date near the 1970 epoch); the static
 * Random is the only state kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Newtonsoft.Json {
    using DeltaDNA.MiniJSON;

    /// <summary>
    /// Only SerializeObject and the two DeserializeObject overloads are public; every other member
    /// is a helper they call.
    /// </summary>
    public static class JsonConvert {

        /// <summary>
        /// One instance is shared by every RandomDate call; it is the source of the fallback dates
        /// for missing or unreadable date fields.
        /// </summary>
        static System.Random _rand = new System.Random();

        /// <summary>
        /// Tests obj against the known record types in order and returns the JSON text of a
        /// dictionary built for that type; an object that matches none of them is handed to
        /// Json.Serialize unchanged.
        /// </summary>
        public static string SerializeObject(object obj) {
            if (obj is DrawingData) {
                DrawingData drawing = (DrawingData)obj;
                return Json.Serialize(SerializeDrawing(drawing));
            }
            else if (obj is SaveData) {
                SaveData save = (SaveData)obj;

                // Each list stays null when the matching save list is null, so its key is written
                // with a JSON null; SafeGetListOfEnum and SafeGetListOfString turn that null back
                // into an empty list, not null.
                List<object> collectedColorBuddies = null;
                List<object> collectedPencils = null;
                List<object> collectedHeartCrystals = null;
                List<object> collectedPuzzlePieces = null;
                List<object> cutscenesSeen = null;
                List<object> collectedSecretStickmen = null;
                List<object> collectedDevStickmenLevels = null;
                List<object> collectedAchievements = null;
                if (save.collectedColorBuddies != null) {
                    // Cast<int> unboxes each enum element to its integer value and Cast<object>
                    // boxes it again, so the JSON array holds numbers, which SafeGetListOfEnum
                    // later unboxes as long.
                    collectedColorBuddies = new List<object>(save.collectedColorBuddies.Cast<int>().Cast<object>());
                }
                if (save.collectedPencils != null) {
                    collectedPencils = new List<object>(save.collectedPencils.Cast<int>().Cast<object>());
                }
                if (save.collectedHeartCrystals != null) {
                    collectedHeartCrystals = new List<object>(save.collectedHeartCrystals.Cast<int>().Cast<object>());
                }
                if (save.collectedPuzzlePieces != null) {
                    collectedPuzzlePieces = new List<object>(save.collectedPuzzlePieces.Cast<int>().Cast<object>());
                }
                if (save.cutscenesSeen != null) {
                    // These elements are read back with SafeGetListOfString, so they are only
                    // boxed here, not converted to numbers.
                    cutscenesSeen = new List<object>(save.cutscenesSeen.Cast<object>());
                }
                if (save.collectedSecretStickmen != null) {
                    collectedSecretStickmen = new List<object>(save.collectedSecretStickmen.Cast<object>());
                }
                if (save.collectedDevStickmenLevels != null) {
                    collectedDevStickmenLevels = new List<object>(save.collectedDevStickmenLevels.Cast<int>().Cast<object>());
                }
                if (save.collectedAchievements != null) {
                    collectedAchievements = new List<object>(save.collectedAchievements.Cast<int>().Cast<object>());
                }

                // Each key string must match the one in DeserializeSaveData exactly; a key the
                // reader cannot find gets that reader's fallback value.
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("collectedPencils", collectedPencils);
                data.Add("collectedHeartCrystals", collectedHeartCrystals);
                data.Add("collectedPuzzlePieces", collectedPuzzlePieces);
                data.Add("collectedColorBuddies", collectedColorBuddies);
                data.Add("cutscenesSeen", cutscenesSeen);
                data.Add("collectedSecretStickmen", collectedSecretStickmen);
                data.Add("collectedDevStickmenLevels", collectedDevStickmenLevels);
                data.Add("collectedAchievements", collectedAchievements);
                // Enum fields are stored as their int values and are cast back from int on read
                // with no range check.
                data.Add("selectedSketchbookTab", (int)save.selectedSketchbookTab);
                data.Add("selectedTool", (int)save.selectedTool);
                data.Add("selectedKey", save.selectedKey);
                data.Add("selectedPickaxe", save.selectedPickaxe);
                data.Add("selectedStickman", save.selectedStickman);
                data.Add("selectedFriend", save.selectedFriend);
                data.Add("selectedSword", save.selectedSword);
                data.Add("graphicsLevel", (int)save.graphicsLevel);
                data.Add("musicVolume", save.musicVolume);
                data.Add("soundVolume", save.soundVolume);
                data.Add("lastLevel", save.lastLevel);
                data.Add("levelsUnlocked", save.levelsUnlocked);
                data.Add("timesOpened", save.timesOpened);
                data.Add("introComplete", save.introComplete);
                data.Add("sharingExplained", save.sharingExplained);
                data.Add("hasShared", save.hasShared);
                data.Add("sketchbookCollected", save.sketchbookCollected);
                data.Add("sketchbookTutorialShown", save.sketchbookTutorialShown);
                data.Add("friendSaved", save.friendSaved);
                data.Add("evilDefeated", save.evilDefeated);
                data.Add("collectionsComplete", save.collectionsComplete);
                // The invariant-culture format gives year-month-day, T, hours:minutes:seconds, a
                // dot, three millisecond digits and a literal Z. The value is written as stored,
                // with no conversion to UTC. Because of the trailing Z, SafeGetDate's parse yields
                // a local time, which it then converts back to UTC.
                data.Add("lastCheckedForAchievements", save.lastCheckedForAchievements.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffZ", CultureInfo.InvariantCulture));
                data.Add("currentLanguage", save.currentLanguage);
                data.Add("lastAdShown", save.lastAdShown.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffZ", CultureInfo.InvariantCulture));

                return Json.Serialize(data);
            }
            else if (obj is DrawnBelowData) {
                DrawnBelowData save = (DrawnBelowData)obj;

                List<object> collectedPencils = null;
                List<object> collectedHeartCrystals = null;
                List<object> completedPuzzles = null;
                List<object> roomsVisited = null;
                List<object> roomDrawingKeys = null;

                // Same conversion as in the SaveData branch: enum elements become boxed ints and
                // the string lists are only boxed.
                if (save.collectedPencils != null) {
                    collectedPencils = new List<object>(save.collectedPencils.Cast<int>().Cast<object>());
                }
                if (save.collectedHeartCrystals != null) {
                    collectedHeartCrystals = new List<object>(save.collectedHeartCrystals.Cast<int>().Cast<object>());
                }
                if (save.completedPuzzles != null) {
                    completedPuzzles = new List<object>(save.completedPuzzles.Cast<object>());
                }
                if (save.roomsVisited != null) {
                    roomsVisited = new List<object>(save.roomsVisited.Cast<object>());
                }

                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("collectedPencils", collectedPencils);
                data.Add("collectedHeartCrystals", collectedHeartCrystals);
                data.Add("completedPuzzles", completedPuzzles);
                data.Add("roomsVisited", roomsVisited);
                data.Add("lastRoom", save.lastRoom);
                data.Add("lastHealth", save.lastHealth);
                // Written as a nested x/y/z object, the shape that SafeGetVector3 reads back.
                data.Add("lastSpawn", new Dictionary<string, object> { { "x", save.lastSpawn.x }, { "y", save.lastSpawn.y }, { "z", save.lastSpawn.z } });
                // The key is spelled isHardcore on both write and read, which differs from the
                // field name; changing either string breaks reading of existing data.
                data.Add("isHardcore", save.isHardCore);
                data.Add("gameTimeSeconds", save.gameTimeSeconds);

                // Room drawings are flattened into top-level keys. The room keys go in the
                // roomDrawingKeys array, and each room's list of drawings goes under
                // "roomDrawings" plus the key, so a room key "Cave" gives "roomDrawingsCave". The
                // indexer is used, so a generated name that matches an existing key overwrites it
                // instead of throwing. When roomDrawings is null, neither kind of key is written.
                if (save.roomDrawings != null) {
                    roomDrawingKeys = new List<object>(save.roomDrawings.Keys.Cast<object>());
                    data["roomDrawingKeys"] = roomDrawingKeys;
                    foreach (var kvp in save.roomDrawings) {
                        List<object> drawingList = new List<object>();
                        foreach (DrawingData drawing in kvp.Value) {
                            drawingList.Add(SerializeDrawing(drawing));
                        }
                        data["roomDrawings" + kvp.Key] = drawingList;                          
                    }
                }
                return Json.Serialize(data);                
            }
            else if (obj is DrawingSaveData) {
                // Each keyed collection of drawings below is written as a JSON object.
                DrawingSaveData save = obj as DrawingSaveData;

                Dictionary<string, object> stickmen = null;
                Dictionary<string, object> friends = null;
                Dictionary<string, object> pickaxes = null;
                Dictionary<string, object> swords = null;
                Dictionary<string, object> keys = null;

                // JSON property names must be strings, so each short key is written as an
                // invariant-culture string (key 3 becomes "3"). SafeGetDictionaryOfDrawingData
                // turns these back into shorts with Convert.ToInt16.
                if (save.stickmen != null) {
                    stickmen = new Dictionary<string, object>(save.stickmen.Count);
                    foreach (var drawing in save.stickmen) {
                        stickmen[drawing.Key.ToString(CultureInfo.InvariantCulture)] = SerializeDrawing(drawing.Value);
                    }
                }

                if (save.friends != null) {
                    friends = new Dictionary<string, object>(save.friends.Count);
                    foreach (var drawing in save.friends) {
                        friends[drawing.Key.ToString(CultureInfo.InvariantCulture)] = SerializeDrawing(drawing.Value);
                    }
                }

                if (save.pickaxes != null) {
                    pickaxes = new Dictionary<string, object>(save.pickaxes.Count);
                    foreach (var drawing in save.pickaxes) {
                        pickaxes[drawing.Key.ToString(CultureInfo.InvariantCulture)] = SerializeDrawing(drawing.Value);
                    }
                }

                if (save.swords != null) {
                    swords = new Dictionary<string, object>(save.swords.Count);
                    foreach (var drawing in save.swords) {
                        swords[drawing.Key.ToString(CultureInfo.InvariantCulture)] = SerializeDrawing(drawing.Value);
                    }
                }

                if (save.keys != null) {
                    keys = new Dictionary<string, object>(save.keys.Count);
                    foreach (var drawing in save.keys) {
                        keys[drawing.Key.ToString(CultureInfo.InvariantCulture)] = SerializeDrawing(drawing.Value);
                    }
                }

                // A null collection is written as a JSON null, and SafeGetDictionaryOfDrawingData
                // reads it back as null.
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("stickmen", stickmen);
                data.Add("friends", friends);
                data.Add("pickaxes", pickaxes);
                data.Add("swords", swords);
                data.Add("keys", keys);
                return Json.Serialize(data);                
            }
            else if (obj is AssetBundleInfo) {
                AssetBundleInfo info = obj as AssetBundleInfo;

                // The keys here are plain strings even though the dictionary is typed object to
                // object, so the JSON has the same shape as the other branches.
                Dictionary<object, object> data = new Dictionary<object, object>();
                data.Add("url", info.url);
                data.Add("version", info.version);
                data.Add("crc", info.crc);
                // The bytes are written as Base64, and null stays null. DeserializeBundleInfo
                // never reads this key and always sets data to null, so these bytes do not survive
                // a round trip.
                data.Add("data", info.data == null ? null : Convert.ToBase64String(info.data));
                return Json.Serialize(data);
            }
            else if (obj is PurchaseData) {
                PurchaseData data = obj as PurchaseData;
                Dictionary<string, object> purchaseData = new Dictionary<string, object>();
                purchaseData.Add("fullGameUnlocked", data.fullGameUnlocked);
                purchaseData.Add("fullDrawnBelowUnlocked", data.fullDrawnBelowUnlocked);
                return Json.Serialize(purchaseData);
            }
            else {
                // Anything else is passed to the serializer unchanged.
                return Json.Serialize(obj);
            }
        }

        /// <summary>
        /// Builds the dictionary for one drawing and is used by every branch that stores drawings.
        /// Each line becomes an object holding simplified, a w/x/y/z color object, thickness, a
        /// points array of x/y/z objects, and zIndex. Null lines or null points are written as JSON
        /// null, and SafeGetLines and SafeGetListOfVector3 read them back as null.
        /// </summary>
        static Dictionary<string, object> SerializeDrawing(DrawingData drawing) {
            List<object> lines = null;
            if (drawing.lines != null) {
                lines = new List<object>();
                foreach (LineData line in drawing.lines) {
                    List<object> points = null;
                    if (line.points != null) {
                        points = new List<object>();
                        foreach (Vector3Data point in line.points) {
                            points.Add(new Dictionary<string, object> { 
                                { "x", point.x }, 
                                { "y", point.y }, 
                                { "z", point.z } });
                        }
                    }
                    lines.Add(new Dictionary<string, object> {
                        { "simplified", line.simplified },
                        { "color", new Dictionary<string, object> {
                            { "w", line.color.w },
                            { "x", line.color.x },
                            { "y", line.color.y },
                            { "z", line.color.z }
                            }
                        },
                        { "thickness", line.thickness },
                        { "points", points },
                        { "zIndex", line.zIndex }
                    });
                }
            }
            // The type is stored as its int value, and lastModified uses the same invariant format
            // as the save dates.
            return new Dictionary<string, object> {
                { "type", (int)drawing.type },
                { "name", drawing.name },
                { "lines", lines },
                { "lastModified", drawing.lastModified.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fffZ", CultureInfo.InvariantCulture) }
            };
        }

        /// <summary>
        /// Casts the result of the Type overload, so T must be a type that overload supports, or
        /// the call throws before any cast happens.
        /// </summary>
        public static T DeserializeObject<T>(string json) {
            return (T)DeserializeObject(json, typeof(T));
        }

        /// <summary>
        /// Compares Type objects for exact equality, so a subclass of a supported type matches no
        /// branch and reaches the NotImplementedException.
        /// </summary>
        public static object DeserializeObject(string json, Type type) {
            if (type == typeof(DrawingData)) {
                return DeserializeDrawingData(json);
            }
            else if (type == typeof(SaveData)) {
                return DeserializeSaveData(json);
            }
            else if (type == typeof(DrawnBelowData)) {
                return DeserializeDLCData(json);
            }
            else if (type == typeof(DrawingSaveData)) {
                return DeserializeDrawingSaveData(json);
            }
            else if (type == typeof(PurchaseData)) {
                return DeserializePurchaseData(json);
            }
            else if (type == typeof(AssetBundleInfo)) {
                return DeserializeBundleInfo(json);
            }
            else {
                throw new NotImplementedException();
            }
        }

        static PurchaseData DeserializePurchaseData(string json) {
            // Input that does not parse to a JSON object fails the as-cast, and the method then
            // returns a fresh PurchaseData instead of throwing.
            Dictionary<string, object> dictionary = Json.Deserialize(json) as Dictionary<string, object>;
            if (dictionary == null) {
                return new PurchaseData();
            }

            // A missing flag, or one that is not a JSON boolean, reads as false.
            PurchaseData data = new PurchaseData() {
                fullGameUnlocked = SafeGetBool(dictionary, "fullGameUnlocked"),
                fullDrawnBelowUnlocked = SafeGetBool(dictionary, "fullDrawnBelowUnlocked"),
            };
            return data;
        }

        /// <summary>
        /// Reads version, url and crc from the parsed object; falls back to a fresh AssetBundleInfo
        /// when the input is not a JSON object.
        /// </summary>
        static AssetBundleInfo DeserializeBundleInfo(string json) {
            Dictionary<string, object> dictionary = Json.Deserialize(json) as Dictionary<string, object>;
            if (dictionary == null) {
                return new AssetBundleInfo();
            }

            // crc goes through SafeGetUInt, which unboxes the parsed long and narrows it to uint.
            AssetBundleInfo data = new AssetBundleInfo() {
                version = SafeGetString(dictionary, "version"),
                url = SafeGetString(dictionary, "url"),
                crc = SafeGetUInt(dictionary, "crc"),
                data = null
            };
            return data;
        }

        /// <summary>
        /// Reads what the DrawnBelowData branch of SerializeObject writes, including the flattened
        /// room drawings.
        /// </summary>
        static DrawnBelowData DeserializeDLCData(string json) {
            Dictionary<string, object> dictionary = Json.Deserialize(json) as Dictionary<string, object>;
            if (dictionary == null) {
                return new DrawnBelowData();
            }

            // Each field takes its reader's fallback when the key is absent: an empty list, null
            // string, 0f, a zero vector, or false.
            DrawnBelowData data = new DrawnBelowData() {
                collectedHeartCrystals = SafeGetListOfEnum<LevelID>(dictionary, "collectedHeartCrystals", v => (LevelID)(int)v),
                collectedPencils = SafeGetListOfEnum<DrawingType>(dictionary, "collectedPencils", v => (DrawingType)(int)v),
                completedPuzzles = SafeGetListOfString(dictionary, "completedPuzzles"),
                roomsVisited = SafeGetListOfString(dictionary, "roomsVisited"),
                lastRoom = SafeGetString(dictionary, "lastRoom"),
                lastHealth = SafeGetFloat(dictionary, "lastHealth"),
                lastSpawn = SafeGetVector3(dictionary, "lastSpawn"),
                isHardCore = SafeGetBool(dictionary, "isHardcore"),
                gameTimeSeconds = SafeGetFloat(dictionary, "gameTimeSeconds")
            };
            // roomDrawings is never null after this method, even for JSON without room keys,
            // because SafeGetListOfString returns an empty list for a missing key. A key listed
            // without a matching roomDrawings entry maps to null, since SafeGetListOfDrawingData
            // returns null in that case.
            data.roomDrawings = new Dictionary<string, List<DrawingData>>();
            List<string> roomDrawingKeys = SafeGetListOfString(dictionary, "roomDrawingKeys");
            foreach (string key in roomDrawingKeys) {
                List<DrawingData> list = SafeGetListOfDrawingData(dictionary, "roomDrawings" + key);
                data.roomDrawings[key] = list;
            }
            return data;
        }

        /// <summary>
        /// Reads the keys written by the SaveData branch of SerializeObject.
        /// </summary>
        static SaveData DeserializeSaveData(string json) {
            Dictionary<string, object> dictionary = Json.Deserialize(json) as Dictionary<string, object>;
            if (dictionary == null) {
                return new SaveData();
            }

            // Object-initializer assignments run after the constructor, so every field missing
            // from the JSON ends up at the reader's fallback (false, 0, an empty list, or a random
            // date) rather than at any default that SaveData sets itself.
            SaveData data = new SaveData() {
                collectedColorBuddies = SafeGetListOfEnum<EpicColor>(dictionary, "collectedColorBuddies", v => (EpicColor)(int)v),
                collectedDevStickmenLevels = SafeGetListOfEnum<LevelID>(dictionary, "collectedDevStickmenLevels", v => (LevelID)(int)v),
                collectedHeartCrystals = SafeGetListOfEnum<LevelID>(dictionary, "collectedHeartCrystals", v => (LevelID)(int)v),
                collectedPencils = SafeGetListOfEnum<DrawingType>(dictionary, "collectedPencils", v => (DrawingType)(int)v),
                collectedPuzzlePieces = SafeGetListOfEnum<PuzzlePieceID>(dictionary, "collectedPuzzlePieces", v => (PuzzlePieceID)(int)v),
                collectedAchievements = SafeGetListOfEnum<GameAchievement>(dictionary, "collectedAchievements", v => (GameAchievement)(int)v),
                collectedSecretStickmen = SafeGetListOfString(dictionary, "collectedSecretStickmen"),
                cutscenesSeen = SafeGetListOfString(dictionary, "cutscenesSeen"),
                collectionsComplete = SafeGetBool(dictionary, "collectionsComplete"),
                evilDefeated = SafeGetBool(dictionary, "evilDefeated"),
                friendSaved = SafeGetBool(dictionary, "friendSaved"),
                graphicsLevel = (GraphicsLevel)SafeGetInt(dictionary, "graphicsLevel"),
                introComplete = SafeGetBool(dictionary, "introComplete"),
                lastLevel = SafeGetInt(dictionary, "lastLevel"),
                levelsUnlocked = SafeGetInt(dictionary, "levelsUnlocked"),
                musicVolume = SafeGetFloat(dictionary, "musicVolume"),
                selectedFriend = SafeGetShort(dictionary, "selectedFriend"),
                selectedKey = SafeGetShort(dictionary, "selectedKey"),
                selectedPickaxe = SafeGetShort(dictionary, "selectedPickaxe"),
                selectedSketchbookTab = (DrawingType)SafeGetInt(dictionary, "selectedSketchbookTab"),
                selectedStickman = SafeGetShort(dictionary, "selectedStickman"),
                selectedSword = SafeGetShort(dictionary, "selectedSword"),
                selectedTool = (ToolType)SafeGetInt(dictionary, "selectedTool"),
                sharingExplained = SafeGetBool(dictionary, "sharingExplained"),
                hasShared = SafeGetBool(dictionary, "hasShared"),
                sketchbookCollected = SafeGetBool(dictionary, "sketchbookCollected"),
                sketchbookTutorialShown = SafeGetBool(dictionary, "sketchbookTutorialShown"),
                soundVolume = SafeGetFloat(dictionary, "soundVolume"),
                timesOpened = SafeGetInt(dictionary, "timesOpened"),
                lastCheckedForAchievements = SafeGetDate(dictionary, "lastCheckedForAchievements"),
                currentLanguage = SafeGetInt(dictionary, "currentLanguage"),
                lastAdShown = SafeGetDate(dictionary, "lastAdShown"),
            };

            return data;
        }

        /// <summary>
        /// Reads a single top-level drawing object.
        /// </summary>
        static DrawingData DeserializeDrawingData(string json) {
            Dictionary<string, object> dictionary = Json.Deserialize(json) as Dictionary<string, object>;
            if (dictionary == null) {
                // Returns default(DrawingData) here, whereas the other readers return a new
                // instance.
                return default(DrawingData);
            }

            // Reads the same four keys SerializeDrawing writes; SafeGetListOfDrawingData and
            // SafeGetDictionaryOfDrawingData repeat this construction for nested drawings.
            DrawingData data = new DrawingData() {
                type = (DrawingType)SafeGetInt(dictionary, "type"),
                lastModified = SafeGetDate(dictionary, "lastModified"),
                name = SafeGetString(dictionary, "name"),
                lines = SafeGetLines(dictionary, "lines")
            };
            return data;
        }

        static DrawingSaveData DeserializeDrawingSaveData(string json) {
            Dictionary<string, object> dictionary = Json.Deserialize(json) as Dictionary<string, object>;
            if (dictionary == null) {
                return new DrawingSaveData();
            }

            // Each collection stays null when its key is missing or is not a JSON object.
            DrawingSaveData data = new DrawingSaveData() {
                friends = SafeGetDictionaryOfDrawingData(dictionary, "friends"),
                keys = SafeGetDictionaryOfDrawingData(dictionary, "keys"),
                pickaxes = SafeGetDictionaryOfDrawingData(dictionary, "pickaxes"),
                stickmen = SafeGetDictionaryOfDrawingData(dictionary, "stickmen"),
                swords = SafeGetDictionaryOfDrawingData(dictionary, "swords"),
            };

            return data;
        }

        /// <summary>
        /// A missing key, a JSON null or a value that is not a string all come back as null.
        /// </summary>
        static string SafeGetString(Dictionary<string, object> dictionary, string key) {
            object value;
            if (dictionary.TryGetValue(key, out value)) {
                return value as string;
            }
            return null;
        }

        /// <summary>
        /// A missing key gives false.
        /// </summary>
        static bool SafeGetBool(Dictionary<string, object> dictionary, string key) {
            object value;
            if (dictionary.TryGetValue(key, out value)) {
                try {
                    // The unboxing cast succeeds only when the parsed value is a bool; any other
                    // type throws InvalidCastException, which is caught so that the method returns
                    // false.
                    return (bool)value;
                }
                catch (InvalidCastException) {
                }
            }
            return false;
        }

        /// <summary>
        /// A missing key or a value that is not a whole number gives 0.
        /// </summary>
        static int SafeGetInt(Dictionary<string, object> dictionary, string key) {
            object value;
            if (dictionary.TryGetValue(key, out value)) {
                try {
                    // MiniJSON returns whole numbers as long, so the value is unboxed as long and
                    // then narrowed. For example, 5 gives 5, while 5.5 parses as a double, fails
                    // the unbox and gives 0. Narrowing a long outside int range follows the
                    // compiler's overflow-checking setting.
                    return (int)(long)value;
                }
                catch (InvalidCastException) {
                }
            }
            return 0;
        }

        /// <summary>
        /// Same approach as SafeGetInt, narrowed to uint; a missing key or a non-integer value
        /// gives 0.
        /// </summary>
        static uint SafeGetUInt(Dictionary<string, object> dictionary, string key) {
            object value;
            if (dictionary.TryGetValue(key, out value)) {
                try {
                    return (uint)(long)value;
                }
                catch (InvalidCastException) {
                }
            }
            return 0;
        }

        /// <summary>
        /// Same approach as SafeGetInt, narrowed to short, for the selected-drawing indices; a
        /// missing key or a non-integer value gives 0.
        /// </summary>
        static short SafeGetShort(Dictionary<string, object> dictionary, string key) {
            object value;
            if (dictionary.TryGetValue(key, out value)) {
                try {
                    return (short)(long)value;
                }
                catch (InvalidCastException) {
                }
            }
            return 0;
        }

        static float SafeGetFloat(Dictionary<string, object> dictionary, string key) {
            object value;
            if (dictionary.TryGetValue(key, out value)) {
                try {
                    // Whole numbers arrive as long and fractional ones as double, so both are
                    // accepted: 3 gives 3f and 2.5 gives 2.5f. A string or a bool fails the cast
                    // and gives 0f.
                    return value is long ? (float)(long)value : (float)(double)value;
                }
                catch (InvalidCastException) {
                }
            }
            return 0f;
        }

        /// <summary>
        /// Accepts two forms: "/Date(milliseconds[+-offset])/" and any string that
        /// DateTime.TryParse reads in the invariant culture. Every failure path returns RandomDate
        /// rather than a fixed value: a missing key, a value that is not a string, an empty string,
        /// an unparsable string, or zero milliseconds.
        /// </summary>
        static DateTime SafeGetDate(Dictionary<string, object> dictionary, string key) {
            object value;
            if (dictionary.TryGetValue(key, out value)) {
                DateTime date;
                string s = value as string;
                if (!string.IsNullOrEmpty(s)) {
                    // Strips the wrapper and then drops any offset. For example,
                    // "/Date(1500000000000+0100)/" becomes "1500000000000+0100", is split at '+',
                    // and keeps "1500000000000", which is added as milliseconds to the 1970 epoch.
                    // The offset itself is discarded.
                    if (s.Contains("Date")) {
                        s = s.Replace("/Date(", string.Empty).Replace(")/", string.Empty);
                        int offsetIndex = s.IndexOf("+");
                        // A '-' counts as the offset marker only when there is no '+'. A leading
                        // minus leaves an empty first piece, which fails TryParse and falls back
                        // to RandomDate.
                        if (offsetIndex == -1)
                            offsetIndex = s.IndexOf("-");

                        if (offsetIndex != -1) {
                            string[] dateAndOffset = s.Split(new char[] { '-', '+' });
                            s = dateAndOffset[0];
                        }

                        long ticks;
                        // Zero milliseconds is treated the same as an unreadable value and
                        // replaced by a random date.
                        if (!long.TryParse(s, out ticks) || ticks == 0)
                            return RandomDate();

                        // The result has Kind Unspecified.
                        return new DateTime(1970, 1, 1).AddMilliseconds((double)ticks);
                    }
                    else if (DateTime.TryParse(value as string, CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) {
                        // Any date in year 1, such as a stored DateTime.MinValue, is replaced by a
                        // random date.
                        if (date.Year == 1) {
                            return RandomDate();
                        }
                        else if (date.Kind == DateTimeKind.Local) {
                            return date.ToUniversalTime();
                        }
                        else {
                            return date;
                        }
                    }
                }
            }

            return RandomDate();
        }

        /// <summary>
        /// A missing key or a value that is not an array gives null. An element that is not a whole
        /// number becomes 0, so the list keeps the array's length.
        /// </summary>
        static List<int> SafeGetListOfInt(Dictionary<string, object> dictionary, string key) {
            object value;
            if (dictionary.TryGetValue(key, out value)) {
                List<object> valueList = value as List<object>;
                if (valueList != null) {
                    List<int> returnList = new List<int>();
                    foreach (object item in valueList) {
                        try {
                            returnList.Add((int)(long)item);
                        }
                        catch (InvalidCastException) {
                            returnList.Add(default(int));
                        }
                    }
                    return returnList;
                }
            }
            return null;
        }

        /// <summary>
        /// A missing key or a value that is not an array gives an empty list. An element that is
        /// not a string becomes null rather than being skipped.
        /// </summary>
        static List<string> SafeGetListOfString(Dictionary<string, object> dictionary, string key) {
            object value;
            if (dictionary.TryGetValue(key, out value)) {
                List<object> valueList = value as List<object>;
                if (valueList != null) {
                    List<string> returnList = new List<string>();
                    foreach (object item in valueList) {
                        returnList.Add(item as string);
                    }
                    return returnList;
                }
            }
            return new List<string> { };
        }

        /// <summary>
        /// Each element that is a JSON object becomes a DrawingData, built the same way as in
        /// DeserializeDrawingData. Other elements are skipped, so the list can be shorter than the
        /// array. A missing key or a value that is not an array gives null.
        /// </summary>
        static List<DrawingData> SafeGetListOfDrawingData(Dictionary<string, object> dictionary, string key) {
            object value;
            if (dictionary.TryGetValue(key, out value)) {
                List<object> valueList = value as List<object>;
                if (valueList != null) {
                    List<DrawingData> returnList = new List<DrawingData>();
                    foreach (object item in valueList) {
                        // The parameter is reused to hold each element; the outer dictionary is
                        // not read again after the lookup above.
                        dictionary = item as Dictionary<string, object>;
                        if (dictionary == null) continue;

                        DrawingData data = new DrawingData() {
                            type = (DrawingType)SafeGetInt(dictionary, "type"),
                            lastModified = SafeGetDate(dictionary, "lastModified"),
                            name = SafeGetString(dictionary, "name"),
                            lines = SafeGetLines(dictionary, "lines")
                        };
                        returnList.Add(data);
                    }
                    return returnList;
                }
            }
            return null;
        }

        /// <summary>
        /// convert receives the parsed long and maps it to the enum. An element that fails the
        /// unbox is replaced by convert(0), the enum's zero value, so the list keeps its length. A
        /// missing key or a value that is not an array gives an empty list, unlike the null
        /// returned by SafeGetListOfInt and SafeGetListOfDrawingData.
        /// </summary>
        static List<T> SafeGetListOfEnum<T>(Dictionary<string, object> dictionary, string key, Func<long, T> convert) where T : struct {
            object value;
            if (dictionary.TryGetValue(key, out value)) {
                List<object> valueList = value as List<object>;
                if (valueList != null) {
                    List<T> returnList = new List<T>();
                    foreach (object item in valueList) {
                        try {
                            returnList.Add(convert((long)item));
                        }
                        catch (InvalidCastException) {
                            returnList.Add(convert(default(int)));
                        }
                    }
                    return returnList;
                }
            }
            return new List<T> { };
        }

        /// <summary>
        /// Rebuilds a short-keyed drawing collection from a JSON object. Entries whose values are
        /// not objects are skipped, and a missing key or a value that is not an object gives null.
        /// </summary>
        static Dictionary<short, DrawingData> SafeGetDictionaryOfDrawingData(Dictionary<string, object> dictionary, string key) {
            object value;
            if (dictionary.TryGetValue(key, out value)) {
                Dictionary<string, object> valueDictionary = value as Dictionary<string, object>;
                if (valueDictionary != null) {
                    Dictionary<short, DrawingData> returnList = new Dictionary<short, DrawingData>();
                    foreach (var item in valueDictionary) {
                        dictionary = item.Value as Dictionary<string, object>;
                        if (dictionary == null) continue;

                        DrawingData data = new DrawingData() {
                            type = (DrawingType)SafeGetInt(dictionary, "type"),
                            lastModified = SafeGetDate(dictionary, "lastModified"),
                            name = SafeGetString(dictionary, "name"),
                            lines = SafeGetLines(dictionary, "lines")
                        };
                        // Convert.ToInt16 parses the string key. A key that is not numeric, or one
                        // outside -32768..32767, throws, and nothing here catches it. Keys that
                        // parse to the same number, such as "7" and "07", overwrite each other
                        // because the indexer is used.
                        returnList[Convert.ToInt16(item.Key)] = data;
                    }
                    return returnList;
                }
            }
            return null;
        }

        /// <summary>
        /// Each element that is a JSON object becomes an x/y/z point, with missing components set
        /// to 0f. Other elements are skipped, and a missing key or a value that is not an array
        /// gives null.
        /// </summary>
        static List<Vector3Data> SafeGetListOfVector3(Dictionary<string, object> dictionary, string key) {
            object value;
            if (dictionary.TryGetValue(key, out value)) {
                List<object> valueList = value as List<object>;
                if (valueList != null) {
                    List<Vector3Data> returnList = new List<Vector3Data>();
                    foreach (object item in valueList) {
                        dictionary = item as Dictionary<string, object>;
                        if (dictionary == null) continue;

                        Vector3Data data = new Vector3Data() {
                            x = SafeGetFloat(dictionary, "x"),
                            y = SafeGetFloat(dictionary, "y"),
                            z = SafeGetFloat(dictionary, "z")
                        };
                        returnList.Add(data);
                    }
                    return returnList;
                }
            }
            return null;
        }

        /// <summary>
        /// A missing key or a value that is not an object gives the default vector with all
        /// components zero; any missing component is 0f. Reads the w/x/y/z keys that
        /// SerializeDrawing writes for line colors.
        /// </summary>
        static Vector4Data SafeGetVector4(Dictionary<string, object> dictionary, string key) {
            object value;
            if (dictionary.TryGetValue(key, out value)) {
                dictionary = value as Dictionary<string, object>;
                if (dictionary != null) {
                    return new Vector4Data() {
                        w= SafeGetFloat(dictionary, "w"),
                        x = SafeGetFloat(dictionary, "x"),
                        y = SafeGetFloat(dictionary, "y"),
                        z = SafeGetFloat(dictionary, "z")
                    };
                }
            }
            return default(Vector4Data);
        }

        /// <summary>
        /// Same as SafeGetVector4 with x/y/z only; used for points and lastSpawn.
        /// </summary>
        static Vector3Data SafeGetVector3(Dictionary<string, object> dictionary, string key) {
            object value;
            if (dictionary.TryGetValue(key, out value)) {
                dictionary = value as Dictionary<string, object>;
                if (dictionary != null) {
                    return new Vector3Data() {
                        x = SafeGetFloat(dictionary, "x"),
                        y = SafeGetFloat(dictionary, "y"),
                        z = SafeGetFloat(dictionary, "z")
                    };
                }
            }
            return default(Vector3Data);
        }

        /// <summary>
        /// Builds one LineData per array element from the keys SerializeDrawing writes. A missing
        /// key or a value that is not an array gives null.
        /// </summary>
        static List<LineData> SafeGetLines(Dictionary<string, object> dictionary, string key) {
            object value;
            if (dictionary.TryGetValue(key, out value)) {
                List<object> valueList = value as List<object>;
                if (valueList != null) {
                    List<LineData> returnList = new List<LineData>();
                    foreach (object item in valueList) {
                        dictionary = item as Dictionary<string, object>;
                        LineData data = new LineData() {
                            thickness = SafeGetFloat(dictionary, "thickness"),
                            color = SafeGetVector4(dictionary, "color"),
                            points = SafeGetListOfVector3(dictionary, "points"),
                            zIndex = SafeGetInt(dictionary, "zIndex"),
                            simplified = SafeGetBool(dictionary, "simplified")
                        };
                        returnList.Add(data);
                    }
                    return returnList;
                }
            }
            return null;
        }

        /// <summary>
        /// Random.Next returns 0 up to int.MaxValue - 1, which is under 2,147,483,647 ms (about
        /// 24.9 days), so each result falls within roughly 25 days after the 1970 epoch, with Kind
        /// Unspecified. Two reads of the same missing date therefore usually differ.
        /// </summary>
        static DateTime RandomDate() {
            return new DateTime(1970, 1, 1).AddMilliseconds(_rand.Next());
        }
    }
}
