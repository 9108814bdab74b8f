/*
 * Holds one saved training run and writes or reads it as a single indented JSON file through
 * Newtonsoft.Json. It keeps a generation counter, each generation's score result and a list of
 * species, each with its counters, mutation rates, score history, bots and scores.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

[Serializable]
public class TrainBasicGameModeSaveStateData
{
    [Serializable]
    public class SpeciesData
    {
        public string id;
        public int speciesAge;
        public int generationsSinceLastImprovment;
        public float currentHighSortableScore;
        public int trendingDir;
        public int trendingDuration;
        public BrainMakerMutationRateData brainMakerMutationRateData;
        public List<GenerationScoreResultData> historicalScoreInfo = new List<GenerationScoreResultData>();
        public BotControllerData firstBotController;
        public List<BotControllerData> bots = new List<BotControllerData>();
        public List<float> scores = new List<float>();
    }

    public string name;
    public string fileLoc;
    public int generation = 0;
    public List<GenerationScoreResultData> generationScores = new List<GenerationScoreResultData>();
    public List<SpeciesData> species = new List<SpeciesData>();

    public void Save()
    {
        // Makes the target folder first, because File.WriteAllText throws when that folder is
        // missing.
        Directory.CreateDirectory(Path.GetDirectoryName(fileLoc));
        File.WriteAllText(fileLoc, JsonConvert.SerializeObject(this, Formatting.Indented));
    }

    public static TrainBasicGameModeSaveStateData LoadFromLocal(string fileLoc)
    {
        TrainBasicGameModeSaveStateData data = JsonConvert.DeserializeObject<TrainBasicGameModeSaveStateData>(File.ReadAllText(fileLoc));
        // fileLoc is written into the JSON as well, so it is replaced here with the path actually
        // read; a moved file then saves back to where it was loaded from.
        data.fileLoc = fileLoc;
        return data;
    }
}
