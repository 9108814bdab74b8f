/*
 * Saved form of a bot: id, network, biology and scores. Save writes one indented JSON file named
 * after the id into a "bots" folder under Unity's persistent data path. LoadAll reads every JSON
 * file there back in ordinal name order and records each file's path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using NNetData;
using UnityEngine;

[Serializable]
public class BotControllerData
{
    public string id;
    public string fileLoc;
    public NNetSerializer nNet;
    public BotBiologyData botBiology;
    public BotControllerScoreData botControllerScoreData;

    public static string saveDir { get { return Path.Combine(Application.persistentDataPath, "bots"); } }

    public void Save()
    {
        Directory.CreateDirectory(saveDir);
        // The same id overwrites the earlier file.
        fileLoc = Path.Combine(saveDir, id + ".json");
        File.WriteAllText(fileLoc, JsonConvert.SerializeObject(this, Formatting.Indented));
    }

    public static List<BotControllerData> LoadAll()
    {
        List<BotControllerData> botControllerDatas = new List<BotControllerData>();
        if (!Directory.Exists(saveDir))
        {
            return botControllerDatas;
        }
        string[] files = Directory.GetFiles(saveDir, "*.json");
        // Ordinal order does not depend on culture or file system; for example, "b10.json" sorts
        // before "b2.json".
        Array.Sort(files, StringComparer.Ordinal);
        foreach (string file in files)
        {
            BotControllerData botControllerData = JsonConvert.DeserializeObject<BotControllerData>(File.ReadAllText(file));
            // The path comes from where the file was found, not from the stored value.
            botControllerData.fileLoc = file;
            botControllerDatas.Add(botControllerData);
        }
        return botControllerDatas;
    }
}
