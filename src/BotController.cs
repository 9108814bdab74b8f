/*
 * Runtime state of one bot: its network, current Player body, biology, memory, eyes and fitness.
 * The expected order is Init, then AttachBrain, then AttachEntity for each new body (which resets
 * fitness and age), then InitSpawned once the body is live (eyes and event listener), then Tick
 * every frame, then DetachEntity. Events from the body feed the fitness rules and memory, and a
 * death records the life's score. readyForCleanup lets the bot manager drop a bot with no body
 * that is not kept around.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BotController
{
    public string id;
    public Player entity;
    public NNet nNet;
    public BotBiologyData botBiology;
    public BotMemory memory;
    public BotEyeManager botEyeManager;
    public BotFitnessController botFitnessController;
    public BotControllerScoreData botControllerScoreData;
    public SpeciesObject speciesObject;
    public BrainMaker.Action brainMakerAction;
    public bool keepAround = false;
    public bool isSpawned = false;
    public int spawnCount = 0;
    /// <summary>
    /// Raised or lowered by fitness rules through maxSpawnCountEffect.
    /// </summary>
    public int maxSpawnCount = 1;
    /// <summary>
    /// Decimal keeps the whole-second and quarter-second floor checks in Tick exact as frame times
    /// add up.
    /// </summary>
    public decimal realGameAge = 0;
    public float maxLifeExpectancy;
    public long ageTicks = 0;
    public float secondsSinceLastTick = 0;
    public double avgNNetEvaluateDuration = 0;
    public List<WorldEvent> tickEvents = new List<WorldEvent>();
    public List<List<Vector2>> debugPositionTracking = new List<List<Vector2>>();

    public bool readyForCleanup { get { return !HasAttachedEntity() && !keepAround; } }

    public void Init(string _id)
    {
        id = _id;
        memory = new BotMemory();
        botControllerScoreData = new BotControllerScoreData();
        // This controller has no rules until AttachEntity replaces it and calls Setup.
        botFitnessController = new BotFitnessController(this);
    }

    public void AttachBrain(NNet _nNet)
    {
        nNet = _nNet;
        nNet.AttachBot(this);
    }

    public void AttachEntity(Player player)
    {
        entity = player;
        player.AttachBotController(this);
        // Tick does nothing until InitSpawned sets this again.
        isSpawned = false;
        FitnessManagerConfigData fitnessManagerConfigData = GameManager.instance.trainingRoomData.fitnessManagerConfigData;
        // A fresh controller for each body restarts cumulativeScore, while the scores in
        // botControllerScoreData persist across lives.
        botFitnessController = new BotFitnessController(this);
        botFitnessController.Setup(fitnessManagerConfigData);
        maxLifeExpectancy = fitnessManagerConfigData.initialMaxLifeExpectancy;
        realGameAge = 0;
        ageTicks = 0;
        tickEvents.Clear();
    }

    public void InitSpawned()
    {
        isSpawned = true;
        if (botEyeManager != null)
        {
            // eyes of a previous body go back to their pool
            foreach (Eye eye in botEyeManager.eyes.Values)
            {
                eye.gameObject.SetActive(false);
            }
        }
        botEyeManager = new BotEyeManager(this);
        // Each vision input is linked to the eye with its eyeIndex; TryGetValue leaves the input's
        // eye null when the body has no such eye.
        foreach (BaseNeuron neuron in nNet.neurons.Values)
        {
            CanSeeInput canSeeInput = neuron as CanSeeInput;
            if (canSeeInput != null)
            {
                botEyeManager.eyes.TryGetValue(canSeeInput.eyeIndex, out canSeeInput.eye);
            }
        }
        // Added on every InitSpawned; DetachEntity removes it.
        entity.onWorldEvent.AddListener(OnWorldEvent);
        spawnCount++;
        // Each spawn starts a new track, and Tick appends to the last one.
        debugPositionTracking.Add(new List<Vector2>() { entity.transform.position });
    }

    private void OnWorldEvent(WorldEvent worldEvent)
    {
        // Events gather between ticks and are cleared right after nNet.Evaluate, so inputs see the
        // events since the previous tick.
        tickEvents.Add(worldEvent);
        botFitnessController.TestWorldEvent(worldEvent);
        if (worldEvent.eventType == "TILE_ENTER" && GameManager.instance.trainingRoomData.brainMakerConfigData.botTileMemoryActive)
        {
            memory.RememberTile(worldEvent);
        }
        if (worldEvent is WorldIDiedEvent)
        {
            // The cumulative score at death becomes one entry per life.
            botControllerScoreData.scores.Add(botFitnessController.cumulativeScore);
        }
    }

    public void InitBotBiology()
    {
        if (botBiology == null)
        {
            // Skipped when ParseData already supplied a biology.
            botBiology = GameManager.instance.trainingRoomData.botBiologyData.MutateRandom();
            botBiology.PopulateRandom();
        }
    }

    public void Tick()
    {
        if (!isSpawned || !entity.isAlive())
        {
            return;
        }
        decimal lastAge = realGameAge;
        secondsSinceLastTick = Time.deltaTime;
        realGameAge += (decimal)Time.deltaTime;
        ageTicks++;

        System.Diagnostics.Stopwatch stopwatch = System.Diagnostics.Stopwatch.StartNew();
        nNet.Evaluate();
        stopwatch.Stop();
        // This is a running mean, avg += (x - avg) / n; for example, an average of 2 ms after 3
        // ticks and 6 ms on the 4th gives 2 + 4/4 = 3.
        avgNNetEvaluateDuration += (stopwatch.Elapsed.TotalMilliseconds - avgNNetEvaluateDuration) / ageTicks;
        tickEvents.Clear();

        // Fires once for each whole second crossed; for example, an age going from 0.98 to 1.01
        // sends a PING.
        if (Math.Floor(realGameAge) > Math.Floor(lastAge))
        {
            WorldEvent pingEvent = new WorldEvent();
            pingEvent.Init("PING", entity);
            entity.PingEvent(pingEvent);
            botFitnessController.TestWorldEvent(pingEvent);
        }
        // Scaling by 4 samples the position every quarter second; for example, 0.24 to 0.26 gives
        // floors of 0 and 1.
        if (Math.Floor(realGameAge * 4) > Math.Floor(lastAge * 4))
        {
            debugPositionTracking[debugPositionTracking.Count - 1].Add(entity.transform.position);
        }
        // Fitness rules can raise maxLifeExpectancy, which postpones this.
        if (realGameAge > (decimal)maxLifeExpectancy)
        {
            entity.SleepMe();
        }
    }

    public bool HasAttachedEntity()
    {
        return entity != null;
    }

    public void DetachEntity()
    {
        // Requires an attached entity.
        entity.onWorldEvent.RemoveListener(OnWorldEvent);
        entity.DetachBot();
        entity = null;
    }

    public BreedAction.CompareResult CompareWithBot(BotController botController)
    {
        return BreedAction.Compare(nNet, botController.nNet);
    }

    public BotControllerData ToData()
    {
        BotControllerData botControllerData = new BotControllerData();
        botControllerData.id = id;
        botControllerData.nNet = nNet.GetSerializer();
        botControllerData.botBiology = botBiology;
        botControllerData.botControllerScoreData = botControllerScoreData;
        return botControllerData;
    }

    public void ParseData(BotControllerData botControllerData)
    {
        id = botControllerData.id;
        botBiology = botControllerData.botBiology;
        // Without saved score data, the empty data from Init is kept.
        if (botControllerData.botControllerScoreData != null)
        {
            botControllerScoreData = botControllerData.botControllerScoreData;
        }
        // ParseNNetData also reconciles the saved innovation numbers and id counter with the
        // session.
        AttachBrain(GameManager.instance.botManager.brainMaker.ParseNNetData(botControllerData.nNet));
    }
}
