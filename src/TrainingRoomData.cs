/*
 * Describes a training room: its tiles, its placed entities with string key–value data, and its
 * display, brain-maker, bot-biology and fitness settings. It saves and loads the room as one
 * indented JSON file. LoadFromLocal deserialises with object replacement and then gives every
 * section the file left null a fresh default, so callers can use each section without null checks.
 * GetSaveStates lists the file names found in a folder for this room under Unity's persistent data
 * path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class TrainingRoomData
{
    [Serializable]
    public class Tile
    {
        public int x;
        public int y;
        public string type;
        public Tile() { }
        public Tile(int _x, int _y, string _type)
        {
            x = _x;
            y = _y;
            type = _type;
        }
    }

    [Serializable]
    public class EntityData
    {
        public float x;
        public float y;
        public string type;
        public Dictionary<string, string> data = new Dictionary<string, string>();
        public EntityData() { }
        public EntityData(float _x, float _y, string _type)
        {
            x = _x;
            y = _y;
            type = _type;
        }
        public string Get(string key)
        {
            string value;
            // A key that was never set gives null instead of the exception the dictionary indexer
            // would throw; Set adds a new key or overwrites an existing one.
            return data.TryGetValue(key, out value) ? value : null;
        }
        public void Set(string key, string value) { data[key] = value; }
    }

    public string name;
    public string fileLoc;
    public List<Tile> tiles = new List<Tile>();
    public List<EntityData> entities = new List<EntityData>();
    public DisplaySettingsData displaySettingsData = new DisplaySettingsData();
    public BrainMakerConfigData brainMakerConfigData = new BrainMakerConfigData();
    public BotBiologyData botBiologyData = DefaultBotBiologyData();
    public FitnessManagerConfigData fitnessManagerConfigData = new FitnessManagerConfigData();

    // Loaded values replace the defaults above rather than adding to their lists.
    static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };

    // Three eyes looking ahead and to each side.
    static BotBiologyData DefaultBotBiologyData()
    {
        BotBiologyData botBiologyData = new BotBiologyData();
        for (int i = 0; i < 3; i++)
        {
            // For i = 0, 1 and 2 this gives eye_0 at -30, eye_1 at 0 and eye_2 at 30 degrees.
            botBiologyData.eyes.Add(new BotBiologyData.EyeData { id = "eye_" + i, angle = (i - 1) * 30f });
        }
        return botBiologyData;
    }

    [JsonIgnore]
    public string saveStateDir { get { return Application.persistentDataPath + "/save_states/" + name; } }

    public void Save()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(fileLoc));
        File.WriteAllText(fileLoc, JsonConvert.SerializeObject(this, Formatting.Indented));
    }

    public static TrainingRoomData LoadFromLocal(string fileLoc, bool throwOnError)
    {
        TrainingRoomData trainingRoomData;
        try
        {
            // With throwOnError false, a missing file, unreadable text or bad JSON gives null;
            // with it true, the exception reaches the caller.
            trainingRoomData = JsonConvert.DeserializeObject<TrainingRoomData>(File.ReadAllText(fileLoc), jsonSettings);
        }
        catch (Exception) when (!throwOnError)
        {
            return null;
        }
        // JSON that is just the literal null, or empty text, deserialises to null without
        // throwing, so this check is separate from the catch.
        if (trainingRoomData == null)
        {
            return null;
        }
        trainingRoomData.fileLoc = fileLoc;
        trainingRoomData.tiles = trainingRoomData.tiles ?? new List<Tile>();
        trainingRoomData.entities = trainingRoomData.entities ?? new List<EntityData>();
        trainingRoomData.displaySettingsData = trainingRoomData.displaySettingsData ?? new DisplaySettingsData();
        trainingRoomData.brainMakerConfigData = trainingRoomData.brainMakerConfigData ?? new BrainMakerConfigData();
        // This has to come after brainMakerConfigData itself is filled, because it dereferences
        // that object.
        trainingRoomData.brainMakerConfigData.mutationRateData = trainingRoomData.brainMakerConfigData.mutationRateData ?? new BrainMakerMutationRateData();
        trainingRoomData.botBiologyData = trainingRoomData.botBiologyData ?? DefaultBotBiologyData();
        trainingRoomData.fitnessManagerConfigData = trainingRoomData.fitnessManagerConfigData ?? new FitnessManagerConfigData();
        return trainingRoomData;
    }

    public List<string> GetSaveStates()
    {
        List<string> saveStates = new List<string>();
        // A missing folder gives an empty list rather than an exception.
        if (Directory.Exists(saveStateDir))
        {
            foreach (string file in Directory.GetFiles(saveStateDir))
            {
                saveStates.Add(Path.GetFileName(file));
            }
            // The default string comparison puts "10" before "9", so names are in numeric order
            // only when their numbers have the same width.
            saveStates.Sort();
        }
        return saveStates;
    }
}
