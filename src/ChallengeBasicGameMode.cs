using System.Collections.Generic;
using UnityEngine;

public class ChallengeBasicGameMode : BaseGameMode, IGameModeWithSpawnables, IGameModeWithFitnessConfig
{
    public override string type { get { return "CHALLENGE_BASIC"; } }
    public List<BotController> botsInPlay = new List<BotController>();
    public int maxIndividualBotSpawnCount = 3;
    public int maxBotCount { get; set; } = 20;
    public FitnessManagerConfigData fitnessManagerConfigData { get; set; }

    // The run panel is shown over this mode; the board is built when the challenge starts.
    public override void Start()
    {
        fitnessManagerConfigData = GameManager.instance.trainingRoomData.fitnessManagerConfigData;
    }

    public void StartChallenge()
    {
        base.Start();
    }

    // Each bot in play is spawned again once its body is gone, until it reaches maxIndividualBotSpawnCount.
    public override void Tick()
    {
        BotManager botManager = GameManager.instance.botManager;
        int aliveCount = 0;
        foreach (BotController botController in botsInPlay)
        {
            if (botController.entity != null && botController.entity.isAlive())
            {
                aliveCount++;
            }
        }
        foreach (BotController botController in botsInPlay)
        {
            if (botController.entity != null)
            {
                if (!botController.entity.isAlive())
                {
                    RemoveBot(botController);
                }
                continue;
            }
            if (botController.spawnCount >= maxIndividualBotSpawnCount || aliveCount >= maxBotCount)
            {
                continue;
            }
            if (botController.spawnCount == 0)
            {
                // Scores line up with this challenge's spawns, as the stats panel draws them.
                botController.botControllerScoreData.scores.Clear();
                botController.InitBotBiology();
            }
            botManager.InitNewBot(botController, false);
            aliveCount++;
        }
    }
}
