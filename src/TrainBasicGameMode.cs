/*
 * Runs basic training in generations. Each Tick scores and removes dead bots, then spawns new ones
 * to keep up to maxBotCount alive until the generation's spawn quota from SpeciesManager is used.
 * It ends the generation once the quota is spent and none are alive. SpawnBot makes a fresh bot
 * when there is nothing to draw from; otherwise it builds the bot from a chosen species' best bot,
 * bred with a second parent when the rates pick BREED, then places it in a species by genome
 * distance. Save and load move the generation, scores and species with their best bots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class TrainBasicGameMode : BaseGameMode, IGameModeWithSpawnables, IGameModeWithFitnessConfig
{
    public override string type { get { return "TRAIN_BASIC"; } }
    public SpeciesManager speciesManager;
    public TrainBasicGameModeSaveStateData trainBasicGameModeSaveStateData = new TrainBasicGameModeSaveStateData();
    /// <summary>
    /// Spawns made this generation, compared against SpeciesManager.realMaxSpawnCount; reset by
    /// EndGeneration and LoadStateData.
    /// </summary>
    public int spawnCountThisGeneration = 0;
    public UnityEvent onGenerationChange = new UnityEvent();
    /// <summary>
    /// Best bots across generations, capped at maxTopFittestSorageCountPerGeneration; EndGeneration
    /// does not clear it, and only Start and LoadStateData replace it.
    /// </summary>
    public FitnessSortingBlock globalLeaderBoard;
    /// <summary>
    /// The most bots alive at once; a generation's total spawn count may be larger.
    /// </summary>
    public int maxBotCount { get; set; } = 20;
    public FitnessManagerConfigData fitnessManagerConfigData { get; set; }
    // Every score of this generation.
    protected List<float> generationScores = new List<float>();
    protected Vector3 nextSpawnPosition;

    public override void Start()
    {
        // Config and speciesManager are set before base.Start; speciesManager gets this mode
        // because realMaxSpawnCount reads maxBotCount from it.
        fitnessManagerConfigData = GameManager.instance.trainingRoomData.fitnessManagerConfigData;
        speciesManager = new SpeciesManager() { gameMode = this };
        globalLeaderBoard = new FitnessSortingBlock() { maxStoredCount = fitnessManagerConfigData.maxTopFittestSorageCountPerGeneration };
        base.Start();
    }

    public override void Tick()
    {
        int aliveCount = 0;
        foreach (BotController botController in GameManager.instance.botManager.bots.Values)
        {
            // Bots whose entity is still alive are counted; any other bot is scored once with its
            // cumulative score and removed.
            if (botController.entity != null && botController.entity.isAlive())
            {
                aliveCount++;
                continue;
            }
            float score = botController.botFitnessController.cumulativeScore;
            generationScores.Add(score);
            globalLeaderBoard.AddScore(botController, score);
            botController.speciesObject.AddScore(botController, score);
            RemoveBot(botController);
        }
        // Read once per tick; species founded while spawning have age 0 and would not change it.
        int realMaxSpawnCount = speciesManager.realMaxSpawnCount;
        // e.g. maxBotCount 20 with 17 alive and 5 spawns left: three bots spawn, leaving 2 for
        // later ticks.
        while (aliveCount < maxBotCount && spawnCountThisGeneration < realMaxSpawnCount)
        {
            SpawnBot();
            aliveCount++;
        }
        // The generation ends only once the quota is spent and every bot has died and been scored.
        if (aliveCount == 0 && spawnCountThisGeneration >= realMaxSpawnCount)
        {
            EndGeneration();
        }
    }

    protected override Vector3 GetSpawnPosition(BotController botController)
    {
        // SpawnBot sets nextSpawnPosition before building each bot, so this returns the position
        // chosen for that bot.
        return nextSpawnPosition;
    }

    protected void SpawnBot()
    {
        BotManager botManager = GameManager.instance.botManager;
        BrainMakerConfigData brainMakerConfigData = GameManager.instance.trainingRoomData.brainMakerConfigData;
        SpeciesObject parentSpecies = null;
        BotController botController;
        // With no species to draw from, the bot is built new and placed at a random spawn.
        if (trainBasicGameModeSaveStateData.generation == 0 || speciesManager.species.Count == 0)
        {
            nextSpawnPosition = RandomSpawnPosition();
            botController = botManager.InitNewBot();
        }
        else
        {
            parentSpecies = PickSpecies();
            // Children spawn at their species' home position unless randomizeSpawnPosition is on.
            nextSpawnPosition = fitnessManagerConfigData.randomizeSpawnPosition ? RandomSpawnPosition() : parentSpecies.spawnPosition;
            BotController parent = parentSpecies.GetRandomHighScoringBotController();
            BrainMakerMutationRateData rates = parentSpecies.brainMakerMutationRateData;
            BotController otherParent = null;
            if (rates.GetRandomEvolveAction() == "BREED")
            {
                // With probability BREED_ACTION_interSpecies, the second parent comes from a
                // random species, possibly this one; otherwise it comes from this species.
                SpeciesObject otherSpecies = UnityEngine.Random.Range(0f, 1f) < rates.BREED_ACTION_interSpecies ? speciesManager.GetRandom() : parentSpecies;
                otherParent = otherSpecies.GetRandomHighScoringBotController();
            }
            // When the action is not BREED, or both picks are the same bot, the bot is made from
            // the one parent through InitNewBot.
            botController = otherParent == null || otherParent == parent ? botManager.InitNewBot(parent) : Breed(parent, otherParent);
        }
        spawnCountThisGeneration++;

        // A fresh bot joins the first species close enough; a child too far from its species founds a new one.
        SpeciesObject species = parentSpecies;
        // Distance is always measured against a species' founder network, not against its current
        // best bots.
        float maxDiff = brainMakerConfigData.NEATMaxGenomeDiffBeforeNewSpecies;
        if (species == null)
        {
            species = speciesManager.species.Values.FirstOrDefault(s => BreedAction.Compare(botController.nNet, s.firstBotController.nNet).score <= maxDiff);
        }
        else if (BreedAction.Compare(botController.nNet, species.firstBotController.nNet).score > maxDiff)
        {
            species = null;
        }
        if (species == null)
        {
            species = new SpeciesObject();
            species.firstBotController = botController;
            // The founder is set before Init needs it; the id is "species_" plus the bot id.
            species.Init("species_" + botController.id, speciesManager);
            speciesManager.species.Add(species.id, species);
        }
        botController.speciesObject = species;
        botController.nNet.speciesId = species.id;
        species.organisims.Add(botController);
        (parentSpecies ?? species).CountSpawn(botController);
    }

    // Each aged species gets its minimum spawns first; the rest go to random species (the better of two when weighted by score).
    protected SpeciesObject PickSpecies()
    {
        // Species founded this generation have age 0 and get no guaranteed spawns; the first aged
        // species still under its allowance is returned, so allowances fill in enumeration order.
        foreach (SpeciesObject speciesObject in speciesManager.species.Values)
        {
            if (speciesObject.speciesAge > 0 && speciesObject.spawnCountThisGen < fitnessManagerConfigData.minSpeciesSpawnAllowence)
            {
                return speciesObject;
            }
        }
        // With weighting on, two random picks are compared and the higher LastSortableScore wins,
        // the first pick on ties.
        SpeciesObject picked = speciesManager.GetRandom();
        if (fitnessManagerConfigData.spawnSpeciesWeightByScore)
        {
            SpeciesObject other = speciesManager.GetRandom();
            if (other.LastSortableScore() > picked.LastSortableScore())
            {
                picked = other;
            }
        }
        return picked;
    }

    protected BotController Breed(BotController parentA, BotController parentB)
    {
        BotManager botManager = GameManager.instance.botManager;
        BreedAction breedAction = new BreedAction();
        breedAction.AddParent(parentA);
        breedAction.AddParent(parentB);
        breedAction.Populate();
        NNet nNet = breedAction.GenerateNNet();

        BotController botController = new BotController();
        // The id is "bot_", the child's generation and the running botCount, e.g. "bot_4_120";
        // botCount is raised below so the next id differs.
        botController.Init("bot_" + nNet.generation + "_" + botManager.botCount);
        botController.botBiology = parentA.botBiology.MutateRandom();
        botController.AttachBrain(nNet);
        // The action records parentA as the parent with its species' mutation rates, together with
        // how similar the child is to parentA.
        botController.brainMakerAction = new BrainMaker.Action() {
            parentBotController = parentA,
            resultNNet = nNet,
            mutationRateData = parentA.speciesObject.brainMakerMutationRateData,
            evolveAction = "BREED",
            parentNNetSimilarityScore = botController.CompareWithBot(parentA).score
        };
        // The bot is registered before OnInitBot, so it is already in the manager's bots.
        botManager.bots.Add(botController.id, botController);
        botManager.botCount++;
        OnInitBot(botController);
        return botController;
    }

    protected void EndGeneration()
    {
        int generation = trainBasicGameModeSaveStateData.generation;
        // e.g. scores 3, 9, 5 with a cap of 2 keep 9 and 5.
        List<float> kept = generationScores.OrderByDescending(score => score).Take(fitnessManagerConfigData.maxTopFittestSorageCountPerGeneration).ToList();
        trainBasicGameModeSaveStateData.generationScores.Add(GenerationScoreResultData.Create(generation, generationScores, kept));
        generationScores = new List<float>();
        // Species finish their generation before the stale cull, so age and improvement counters
        // include this one.
        foreach (SpeciesObject speciesObject in speciesManager.species.Values)
        {
            speciesObject.EndGeneration(generation);
        }
        speciesManager.RemoveStaleSpecies();
        // The counter moves on only after the results are recorded under the finished generation's
        // number.
        trainBasicGameModeSaveStateData.generation++;
        spawnCountThisGeneration = 0;
        // Listeners run after all counters are reset.
        onGenerationChange.Invoke();
    }

    public TrainBasicGameModeSaveStateData SaveStateData(string name)
    {
        // The returned data shares the live generation score list with this mode.
        TrainBasicGameModeSaveStateData data = new TrainBasicGameModeSaveStateData() {
            name = name,
            fileLoc = GameManager.instance.trainingRoomData.saveStateDir + "/" + name,
            generation = trainBasicGameModeSaveStateData.generation,
            generationScores = trainBasicGameModeSaveStateData.generationScores
        };
        foreach (SpeciesObject speciesObject in speciesManager.species.Values)
        {
            data.species.Add(new TrainBasicGameModeSaveStateData.SpeciesData() {
                id = speciesObject.id,
                speciesAge = speciesObject.speciesAge,
                generationsSinceLastImprovment = speciesObject.generationsSinceLastImprovment,
                currentHighSortableScore = speciesObject.currentHighSortableScore,
                trendingDir = speciesObject.trendingDir,
                trendingDuration = speciesObject.trendingDuration,
                brainMakerMutationRateData = speciesObject.brainMakerMutationRateData,
                historicalScoreInfo = speciesObject.historicalScoreInfo,
                firstBotController = speciesObject.firstBotController.ToData(),
                bots = speciesObject.fitnessSortingBlock.storedStats.ConvertAll(scoreBlock => scoreBlock.botController.ToData()),
                scores = speciesObject.fitnessSortingBlock.storedStats.ConvertAll(scoreBlock => scoreBlock.score)
            });
        }
        data.Save();
        return data;
    }

    public void LoadStateData(TrainBasicGameModeSaveStateData saveStateData)
    {
        // Live bots go first; loaded bots are built but not added to the bot manager.
        RemoveAllBots();
        trainBasicGameModeSaveStateData = new TrainBasicGameModeSaveStateData() {
            name = saveStateData.name,
            fileLoc = saveStateData.fileLoc,
            generation = saveStateData.generation,
            generationScores = saveStateData.generationScores
        };
        speciesManager.species.Clear();
        foreach (TrainBasicGameModeSaveStateData.SpeciesData speciesData in saveStateData.species)
        {
            SpeciesObject speciesObject = new SpeciesObject();
            // Loaded before Init, which writes the species id into the founder's network.
            speciesObject.firstBotController = LoadBot(speciesData.firstBotController, speciesObject);
            // Init resets the spawn position to a random one and clones the config mutation rates;
            // the saved rates replace them below.
            speciesObject.Init(speciesData.id, speciesManager);
            speciesObject.speciesAge = speciesData.speciesAge;
            speciesObject.generationsSinceLastImprovment = speciesData.generationsSinceLastImprovment;
            speciesObject.currentHighSortableScore = speciesData.currentHighSortableScore;
            speciesObject.trendingDir = speciesData.trendingDir;
            speciesObject.trendingDuration = speciesData.trendingDuration;
            speciesObject.brainMakerMutationRateData = speciesData.brainMakerMutationRateData;
            speciesObject.historicalScoreInfo = speciesData.historicalScoreInfo;
            // The last saved result, or null with no history, so LastSortableScore returns 0.
            speciesObject.lastScoreResult = speciesData.historicalScoreInfo.LastOrDefault();
            // bots and scores are parallel: scores needs at least as many entries as bots.
            for (int i = 0; i < speciesData.bots.Count; i++)
            {
                speciesObject.fitnessSortingBlock.AddScore(LoadBot(speciesData.bots[i], speciesObject), speciesData.scores[i]);
            }
            speciesManager.species.Add(speciesObject.id, speciesObject);
        }
        generationScores = new List<float>();
        spawnCountThisGeneration = 0;
        // The leaderboard starts empty after a load; saved data does not hold it.
        globalLeaderBoard = new FitnessSortingBlock() { maxStoredCount = fitnessManagerConfigData.maxTopFittestSorageCountPerGeneration };
        onGenerationChange.Invoke();
    }

    protected BotController LoadBot(BotControllerData botControllerData, SpeciesObject speciesObject)
    {
        // The bot is parsed from data and given its biology, but it is not added to the bot
        // manager here.
        BotController botController = new BotController();
        botController.Init(botControllerData.id);
        botController.ParseData(botControllerData);
        botController.InitBotBiology();
        botController.speciesObject = speciesObject;
        return botController;
    }
}
