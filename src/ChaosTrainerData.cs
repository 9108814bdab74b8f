/*
 * The application-wide save: a list of training rooms by name and file path, stored as indented
 * JSON under the persistent data path. LoadFromLocal returns a fresh empty instance when the file
 * is absent or deserializes to null. CreateTraingingRoom registers a new room and saves the list
 * at once, but returns the room's data unsaved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class ChaosTrainerData
{
    [Serializable]
    public class TrainingRoomBasicData
    {
        public string name;
        public string fileLoc;
        public TrainingRoomBasicData() { }
        public TrainingRoomBasicData(string _name) { name = _name; }
    }

    public List<TrainingRoomBasicData> trainingRooms = new List<TrainingRoomBasicData>();
    public string fileLoc;

    static string LocalFileLoc { get { return Application.persistentDataPath + "/chaos_trainer_data.json"; } }

    public void Save()
    {
        fileLoc = LocalFileLoc;
        File.WriteAllText(fileLoc, JsonConvert.SerializeObject(this, Formatting.Indented));
    }

    public static ChaosTrainerData LoadFromLocal()
    {
        string fileLoc = LocalFileLoc;
        ChaosTrainerData chaosTrainerData = null;
        if (File.Exists(fileLoc))
        {
            chaosTrainerData = JsonConvert.DeserializeObject<ChaosTrainerData>(File.ReadAllText(fileLoc));
        }
        // JSON that reads as null falls back to an empty instance, so callers never get null.
        chaosTrainerData = chaosTrainerData ?? new ChaosTrainerData();
        chaosTrainerData.fileLoc = fileLoc;
        return chaosTrainerData;
    }

    public TrainingRoomData CreateTraingingRoom(string fileName, string name)
    {
        TrainingRoomData trainingRoomData = new TrainingRoomData();
        trainingRoomData.name = name;
        // The given file name is appended as it is, under a save_data folder.
        trainingRoomData.fileLoc = Application.persistentDataPath + "/save_data/" + fileName;
        TrainingRoomBasicData trainingRoomBasicData = new TrainingRoomBasicData(name);
        trainingRoomBasicData.fileLoc = trainingRoomData.fileLoc;
        trainingRooms.Add(trainingRoomBasicData);
        // Only the room list is written here; the returned room data is not.
        Save();
        return trainingRoomData;
    }
}
