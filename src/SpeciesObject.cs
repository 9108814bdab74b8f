/*
 * Tracks one species across generations: its live bots, a capped store of its best-scoring bots
 * from which parents are drawn, its per-generation scores and its own mutation rates. The game
 * mode reports spawns through CountSpawn and deaths through AddScore; EndGeneration folds the
 * generation into a result, updates trend, best score and staleness, raises mutation rates when
 * nothing improved, and clears the per-generation state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpeciesObject
{
    public string id;
    public SpeciesManager speciesManager;
    public BotController firstBotController;
    public BrainMakerMutationRateData brainMakerMutationRateData;
    public FitnessSortingBlock fitnessSortingBlock = new FitnessSortingBlock();
    public List<BotController> organisims = new List<BotController>();
    public List<GenerationScoreResultData> historicalScoreInfo = new List<GenerationScoreResultData>();
    public GenerationScoreResultData lastScoreResult;
    public int speciesAge = 0;
    public int generationsSinceLastImprovment = 0;
    public float currentHighSortableScore = 0;
    public Vector3 spawnPosition;
    public int spawnCountThisGen = 0;
    /// <summary>
    /// trendingDir is the sign of the last score change (-1, 0 or 1), and trendingDuration is how
    /// many generations in a row that sign has held.
    /// </summary>
    public int trendingDir = 0;
    public int trendingDuration = 0;
    public float failedToEvolveRate = 0;
    // This generation's scores and its best bots.
    public List<float> generationScores = new List<float>();
    public FitnessSortingBlock generationFitnessSortingBlock = new FitnessSortingBlock();
    protected int failedToEvolveCount = 0;

    public void Init(string _id, SpeciesManager _speciesManager)
    {
        id = _id;
        speciesManager = _speciesManager;
        // Cloned per species, so the growth applied on stale generations does not touch the shared
        // config.
        brainMakerMutationRateData = GameManager.instance.trainingRoomData.brainMakerConfigData.mutationRateData.Clone();
        fitnessSortingBlock.maxStoredCount = GameManager.instance.trainingRoomData.fitnessManagerConfigData.maxTopFittestSpeciesSorageCountPerGeneration;
        generationFitnessSortingBlock.maxStoredCount = fitnessSortingBlock.maxStoredCount;
        spawnPosition = BaseGameMode.RandomSpawnPosition();
        // firstBotController must be set before Init, since its network receives the species id
        // here.
        firstBotController.nNet.speciesId = id;
    }

    // A spawn made from this species' parents.
    public void CountSpawn(BotController botController)
    {
        spawnCountThisGen++;
        if (botController.brainMakerAction.flagAsFailedToEvolve)
        {
            failedToEvolveCount++;
        }
        // e.g. 4 spawns with 1 flagged as failed give 0.25; both counts are per generation and
        // reset by EndGeneration.
        failedToEvolveRate = (float)failedToEvolveCount / spawnCountThisGen;
    }

    public void AddScore(BotController botController, float score)
    {
        // The bot leaves the live list, and its score goes to the generation list and to both
        // best-bot stores.
        organisims.Remove(botController);
        generationScores.Add(score);
        fitnessSortingBlock.AddScore(botController, score);
        generationFitnessSortingBlock.AddScore(botController, score);
    }

    public void EndGeneration(int generation)
    {
        // Age rises even for a generation with no scores, which then counts as not improved.
        speciesAge++;
        bool improved = false;
        if (generationScores.Count > 0)
        {
            // The first scored generation always counts as an improvement, even when its score is
            // at or below the starting high of 0.
            bool first = lastScoreResult == null;
            // Taken before lastScoreResult is replaced, so it is the previous generation's value,
            // or 0 the first time.
            float lastSortableScore = LastSortableScore();
            List<float> kept = generationFitnessSortingBlock.storedStats.ConvertAll(scoreBlock => scoreBlock.score);
            lastScoreResult = GenerationScoreResultData.Create(generation, generationScores, kept);
            historicalScoreInfo.Add(lastScoreResult);
            float sortableScore = LastSortableScore();
            // e.g. previous 10, now 12 gives dir 1; if the trend was already 1, its duration
            // grows, otherwise it restarts at 1.
            int dir = Math.Sign(sortableScore - lastSortableScore);
            if (dir == trendingDir)
            {
                trendingDuration++;
            }
            else
            {
                trendingDir = dir;
                trendingDuration = 1;
            }
            if (first || sortableScore > currentHighSortableScore)
            {
                currentHighSortableScore = sortableScore;
                improved = true;
            }
        }
        if (improved)
        {
            generationsSinceLastImprovment = 0;
        }
        else
        {
            generationsSinceLastImprovment++;
            // e.g. a rate of 0.1 multiplies these three mutation rates by 1.1 for every generation
            // without improvement, compounding.
            float accellerate = 1 + GameManager.instance.trainingRoomData.brainMakerConfigData.accellerateMutationAsSpeciesGetsStaleRate;
            brainMakerMutationRateData.adjustNeuronDepRate *= accellerate;
            brainMakerMutationRateData.setNewNeuronDepWeightRate *= accellerate;
            brainMakerMutationRateData.adjustBiasNeuronRate *= accellerate;
        }
        if (GameManager.instance.trainingRoomData.fitnessManagerConfigData.forceNewFitnessSortingBlockEachGeneration)
        {
            // The long-lived store then keeps only this generation's best bots.
            fitnessSortingBlock = generationFitnessSortingBlock;
        }
        generationFitnessSortingBlock = new FitnessSortingBlock() { maxStoredCount = fitnessSortingBlock.maxStoredCount };
        generationScores = new List<float>();
        spawnCountThisGen = 0;
        failedToEvolveCount = 0;
    }

    public float LastSortableScore()
    {
        if (lastScoreResult == null)
        {
            return 0;
        }
        FitnessManagerConfigData config = GameManager.instance.trainingRoomData.fitnessManagerConfigData;
        switch (config.globalSpeciesSortMode)
        {
            case "MAX":
                return lastScoreResult.max;
            case "MIN":
                return lastScoreResult.min;
            case "MEDIAN":
                // The median is snapped to the nearest multiple: median 37 with medianScoreRoundTo
                // 5 gives Round(7.4) * 5 = 35.
                return Mathf.Round(lastScoreResult.median / config.medianScoreRoundTo) * config.medianScoreRoundTo;
            // Any other mode uses the mean.
            default:
                return lastScoreResult.mean;
        }
    }

    public BotController GetRandomHighScoringBotController()
    {
        // With nothing stored yet, the founder is the only parent on offer.
        if (fitnessSortingBlock.storedStats.Count == 0)
        {
            return firstBotController;
        }
        return fitnessSortingBlock.storedStats[UnityEngine.Random.Range(0, fitnessSortingBlock.storedStats.Count)].botController;
    }
}
