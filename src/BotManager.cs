/*
 * Keeps two registries of BotController by id: `bots` for the active population, which is ticked
 * and searched, and `longStoredBots` for retired bots kept until they report readyForCleanup. New
 * bots come from InitNewBot, which either re-registers an existing controller or builds a child,
 * with a fresh random brain and biology when there is no parent or a mutated copy of the parent's
 * when there is. Removal is two-phase: Remove only queues an id, and CleanUpBotList later detaches
 * and moves it, so callers can retire bots while the population is being walked.
 * CleanUpLongTermBotList then discards retired bots once they are ready.
 */
using UnityEngine;
using System.Collections;

using System.Linq;
using System.Collections.Generic;

public class BotManager : MonoBehaviour
{

    public BrainMaker brainMaker;

    /// <summary>
    /// Counts every bot built by InitNewBot and becomes the last part of the next id, so ids stay
    /// distinct.
    /// </summary>
    public int botCount = 0;

    public IDictionary<string, BotController> longStoredBots = new Dictionary<string, BotController>(); 

    public IDictionary<string, BotController> bots = new Dictionary<string, BotController>();


    /// <summary>
    /// Ids queued by Remove. They are applied only in CleanUpBotList, which then empties the queue.
    /// </summary>
    protected List<string> toRemove = new List<string>();

    public void Tick()
    {
        foreach(string botId in bots.Keys)
        {
            // Only bots with an entity in the world are ticked; detached ones stay registered but
            // idle.
            if(bots[botId].HasAttachedEntity() ) 
            {
                bots[botId].Tick();
            }
            
        }
    }

    public BotController GetBot(string botId)
    {
        return bots[botId];
    }

    public ICollection<string> BotIds()
    {
        return bots.Keys;
    }
    public BotController InitNewBot()
    {
        return InitNewBot(null);
    }

    public void Remove(string botId)
    {
        toRemove.Add(botId);
    }

    public void CleanUpBotList()
    {
        // Unknown or already removed ids are skipped, so queuing the same id twice is harmless.
        foreach(string botReferenceKey in toRemove)
        {
            if(bots.ContainsKey(botReferenceKey))
            {
                BotController botController = bots[botReferenceKey];
                
                if(botController.HasAttachedEntity())
                {
                    botController.DetachEntity();
                }

                // A bot not yet ready for cleanup is parked in longStoredBots so it outlives its
                // place in `bots`; a ready one is simply dropped.
                if(botController.readyForCleanup == true)
                {
                    botController = null;
                }
                else if(!this.longStoredBots.ContainsKey(botController.id))
                {
                    this.longStoredBots.Add(botController.id, botController);
                }

                bots.Remove(botReferenceKey);
            }
            
            
        }
        toRemove.Clear();
    }

    public void CleanUpLongTermBotList()
    {
        // Ids are collected first and removed in a second pass, because removing entries while
        // enumerating Values would invalidate the enumerator.
        List<string> cleanupIds = new List<string>();
        foreach(BotController lingeringBotController in longStoredBots.Values)
        {
            if(lingeringBotController.readyForCleanup)
            {
                cleanupIds.Add(lingeringBotController.id);
            }
        }

        foreach(string cleanupId in cleanupIds)
        {
            if(longStoredBots.ContainsKey(cleanupId))
            {
                longStoredBots.Remove(cleanupId);
            }
            else
            {
                Debug.LogError("Failed to remove form Bots List Long: " + cleanupId);
            }
        }
    }



    public BotController InitNewBot(BotController parentBotController)
    {
        return InitNewBot(parentBotController, true);
    }

    /// <summary>
    /// With spawnAsParent false the given controller itself is put back into play, which requires a
    /// non-null parent; otherwise a new child controller is built.
    /// </summary>
    public BotController InitNewBot(BotController parentBotController, bool spawnAsParent)
    {
        NNet parentNNet = null;
        

        BotController botController = null;

        if(!spawnAsParent)
        {
            botController = parentBotController;

            if(botController.entity != null) 
            {
                // The reused bot's old entity is hidden before the game mode handles it through
                // OnInitBot.
                botController.entity.gameObject.SetActive(false);
            }

            if(!bots.ContainsKey(botController.id))
            {
                bots.Add(botController.id, botController);
            }

            GameManager.instance.gameMode.OnInitBot(botController);

            return botController;
        }     



        BrainMaker.Action brainMakerAction = null;
        

        if(parentBotController == null)
        {
            


            // parentNNet is always null here, so the generation is 0 and the brain starts from a
            // new NNet; with botCount 7 the id is "bot_0_7".
            int parentBotGeneration = 0;
            if(parentNNet != null) {
                parentBotGeneration = parentNNet.generation;
            } else {
                parentNNet = new NNet();
            }
            string id = "bot_" + parentBotGeneration + "_" + botCount;
            botController = new BotController();
            botController.Init(id);
            brainMakerAction = new BrainMaker.Action();
            brainMakerAction.parentBotController = parentBotController;
            brainMakerAction.resultNNet = parentNNet;
            brainMakerAction.mutationRateData = GameManager.instance.trainingRoomData.brainMakerConfigData.mutationRateData;
            // Populate receives the training room's mutation rates, and the biology is mutated
            // from the room's template and then filled randomly.
            brainMaker.Populate(brainMakerAction);
            //base off of statistical constructors

            botController.botBiology = GameManager.instance.trainingRoomData.botBiologyData.MutateRandom();
            botController.botBiology.PopulateRandom();
            botController.AttachBrain(brainMakerAction.resultNNet);
        }
        else
        {
            brainMakerAction = new BrainMaker.Action();
            NNetData.NNetSerializer parentNNetData = parentBotController.nNet.GetSerializer();
            // The child's id uses the parent's generation plus one; a parent at generation 3 with
            // botCount 12 yields "bot_4_12".
            string id = "bot_" + (parentBotController.nNet.generation + 1) + "_" + botCount;
            botController = new BotController();
            botController.Init(id);
            // The parent's brain is copied by serializing it and parsing the data back, then
            // mutated with the species' own mutation rates.
            brainMakerAction.resultNNet = brainMaker.ParseNNetData(parentNNetData);
            brainMakerAction.resultNNet.generation = brainMakerAction.resultNNet.generation + 1;
            brainMakerAction.mutationRateData = parentBotController.speciesObject.brainMakerMutationRateData; 
            brainMakerAction.parentBotController = parentBotController; 
            brainMaker.Populate(brainMakerAction);
            // The generation is set again after Populate so it is exactly parent plus one, which
            // the mismatch check below expects.
            brainMakerAction.resultNNet.generation = parentBotController.nNet.generation + 1;

            //base off of nnet fields
            botController.botBiology = parentBotController.botBiology.MutateRandom();
            botController.AttachBrain(brainMakerAction.resultNNet);
            BreedAction.CompareResult compareResult = botController.CompareWithBot(parentBotController);
            brainMakerAction.parentNNetSimilarityScore = compareResult.score;
            
            // When the child's comparison score with its parent is exactly 0, the action is
            // flagged, mutated again with MutateNEATNNet, reattached and rescored once.
            if(compareResult.score.Equals(0f))
            {
                brainMakerAction.flagAsFailedToEvolve = true;
                brainMaker.MutateNEATNNet(brainMakerAction);
                botController.AttachBrain(brainMakerAction.resultNNet);
                compareResult = botController.CompareWithBot(parentBotController);
                brainMakerAction.parentNNetSimilarityScore = compareResult.score;
            }
        }        

        // Add throws if the id already exists; botCount is advanced only after a successful add.
        bots.Add(botController.id, botController);
        botCount = botCount + 1;

        GameManager.instance.gameMode.OnInitBot(botController);

        if(parentBotController != null) {
            if(botController.nNet.generation != parentBotController.nNet.generation + 1) {
                Debug.LogError("3 - BotGeneration Missmatch: " + botController.nNet.generation + " != " + (parentBotController.nNet.generation + 1));
            }
        }


        // The action, including the similarity score, stays on the bot for later use.
        botController.brainMakerAction = brainMakerAction;
        return botController;
    }

    public List<BotController> GetAliveBots()
    {
        List<BotController> aliveBots = new List<BotController>();
        foreach(string botId in bots.Keys)
        {
            BotController botController = bots[botId];
            // A bot counts as alive only if it has an attached entity whose isAlive reports true.
            if(botController.HasAttachedEntity() && botController.entity.isAlive())
            {
                aliveBots.Add(botController);
            }
        }
        return aliveBots;
    }

    public BotController RandomAliveBot()
    {
        BotController botController = null;
        int tries = 0;
        // At most min(bots.Count, 20) random picks are made, with repeats possible; with 5 bots
        // that is 5 tries. Null is returned if none qualifies or if `bots` is empty.
        while(tries < bots.Count && tries < 20 && botController == null)
        {
            tries = tries + 1;
            int rand = Random.Range(0, bots.Count);
            List<BotController> botList = bots.Values.ToList();
            botController =  botList[rand];
            if(botController.isSpawned == false || botController.entity.isAlive() == false)
            {
                botController = null;
            }
        }         
        
        return botController;
    }
}
